/*
 * Contract for handlers that can move the cursor to an XNA Vector2, and that give InputManager
 * the cursor and buttons while they are active.
 */
namespace osu.Input.Handlers
{
    interface CursorInputHandler
    {
        void SetPosition(Microsoft.Xna.Framework.Vector2 pos);

        Microsoft.Xna.Framework.Vector2 Position { get; }
        Microsoft.Xna.Framework.Input.ButtonState? Left { get; }
        Microsoft.Xna.Framework.Input.ButtonState? Right { get; }
    }
}
