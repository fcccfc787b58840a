using Microsoft.Xna.Framework.Input;
using osu.Input.Handlers;

namespace osu.Graphics.UserInterface
{
    internal partial class pDialog
    {
        static pDialog()
        {
            KeyboardHandler.OnKeyPressed += (sender, k) => GameBase.ActiveDialog != null && GameBase.ActiveDialog.HandleKey(k);
        }

        /// <summary>
        /// A key pressed while the dialog is shown; escape closes it. False when the key was not taken.
        /// </summary>
        public virtual bool HandleKey(Keys k)
        {
            if (k != Keys.Escape)
                return true;

            Close();
            return false;
        }
    }
}
