namespace osu.GameplayElements.Events
{
    internal partial class EventManager
    {
        /// <summary>
        /// The layer behind the hit objects: the background and its events.
        /// </summary>
        internal void DrawBG()
        {
            Draw();
        }

        /// <summary>
        /// The layer over the hit objects. The events read here (background and breaks) all lie behind them.
        /// </summary>
        internal void DrawFG()
        {
        }
    }
}
