namespace osu
{
    public partial class GameBase
    {
        /// <summary>
        /// Width and height of the classic standard field that screens lay themselves out in.
        /// </summary>
        internal const int WindowDefaultWidth = 640;
        internal const int WindowDefaultHeight = 480;
    }
}
