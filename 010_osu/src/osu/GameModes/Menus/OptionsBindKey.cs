/*
 * Shows a modal prompt and passes the next key the base dialog accepts to a callback supplied by
 * the caller, then closes itself. Display adds a centred, shadowed instruction text before the
 * base dialog is shown. HandleKey lets the base dialog filter the key first, and only then calls
 * the callback, with the pressed key as the sender.
 */
using System;
using Zallevan.Engine.Graphics.Font;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;

namespace osu.GameModes.Menus
{
	internal class OptionsBindKey : pDialog
	{
		EventHandler callback;

		internal OptionsBindKey(EventHandler callback, string title)
			: base(title, true)
		{
			this.callback = callback;
		}

		internal override void Display()
		{
			pText t = new pText("Press a key to change the binding..\nHit 'esc' to cancel.", 40, new Vector2(320, 240), 1F, true, Color.White);
			t.TextShadow = true;
			t.TextBounds = new Vector2(1024, 0);
			t.TextAlignment = TextAlignment.Centre;
			t.OriginType = OriginTypes.Centre;
			AddSprite(t);

			base.Display();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		public override bool HandleKey(Keys k)
		{
			// When the base dialog does not accept the key, the callback is skipped and the dialog
			// stays open.
			if (!base.HandleKey(k))
				return false;

			// The key travels as the sender and the event args are null, so a handler has to cast
			// sender to Keys.
			callback(k, null);
			Close();
			return true;
		}
	}
}
