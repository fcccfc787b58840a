/*
 * The base of the game's input handlers. InputManager initialises each handler once and then updates the
 * handlers every frame, highest Priority first. The modifier keys are read from the keys held down.
 */
using Microsoft.Xna.Framework.Input;

namespace osu.Input.Handlers
{
    internal abstract class InputHandler
    {
        internal abstract bool Initialize();

        internal abstract void Dispose();

        internal abstract void UpdateInput(bool isActive);

        internal abstract bool IsActive { get; }

        internal abstract int Priority { get; }

        /// <summary>
        /// Called when the size of the game's window changes.
        /// </summary>
        internal virtual void OnResolutionChange()
        {
        }

        internal static bool ControlPressed => KeyboardHandler.IsKeyDown(Keys.LeftControl) || KeyboardHandler.IsKeyDown(Keys.RightControl);

        internal static bool ShiftPressed => KeyboardHandler.IsKeyDown(Keys.LeftShift) || KeyboardHandler.IsKeyDown(Keys.RightShift);

        internal static bool AltPressed => KeyboardHandler.IsKeyDown(Keys.LeftAlt) || KeyboardHandler.IsKeyDown(Keys.RightAlt);
    }
}
