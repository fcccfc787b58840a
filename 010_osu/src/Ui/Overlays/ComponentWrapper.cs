/*
 * Forwards Dispose, Draw and Update to its single wrapped class107_0 component, each before the
 * base class's own handling.
 */
using ns9;

namespace Ui.Overlays
{
	internal sealed partial class ComponentWrapper : DrawableComponent
	{
		protected override void Dispose(bool isDisposing)
		{
			this.class107_0.Dispose();
			base.Dispose(isDisposing);
		}

		public override void Draw()
		{
			this.class107_0.Draw();
			base.Draw();
		}

		public override void Update()
		{
			this.class107_0.Update();
			base.Update();
		}
	}
}
