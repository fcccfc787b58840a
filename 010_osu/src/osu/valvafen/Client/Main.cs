/*
 * Repeats ServerSwitcher.getClientData every 120000 ms and swallows any exception it throws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace osu.valvafen.Client
{
	class Main
	{
		public static void Start() {
			GameBase.Scheduler.AddDelayed(() => {
				try {
					ServerSwitcher.getClientData();
				} catch {
					//Don't do anything
				}
			}, 120000, true);
		}
	}
}
