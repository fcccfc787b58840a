// Stand-in for the XNA framework: ButtonState of a mouse button.
namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released,
        Pressed
    }
}
