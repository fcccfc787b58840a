namespace osu.Input
{
    internal static partial class InputManager
    {
        /// <summary>
        /// The cursor as screens that hide it see it: this client draws the system cursor, which stands for both
        /// the skin's outer cursor and its middle. A scale of 0 hides it, any other scale shows it.
        /// </summary>
        internal static readonly SystemCursor s_Cursor = new SystemCursor(), s_Cursor2 = s_Cursor;

        internal sealed partial class SystemCursor
        {
            internal float CurrentScale
            {
                get { return GameBase.Instance.IsMouseVisible ? 1 : 0; }
                set { GameBase.Instance.IsMouseVisible = value > 0; }
            }
        }
    }
}
