/*
 * Contract for handlers that can move the cursor to an XNA Vector2.
 */
namespace osu.Input.Handlers
{
    interface CursorInputHandler
    {
        void SetPosition(Microsoft.Xna.Framework.Vector2 pos);
    }
}
