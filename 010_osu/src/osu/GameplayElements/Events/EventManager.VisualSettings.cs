namespace osu.GameplayElements.Events
{
    internal partial class EventManager
    {
        /// <summary>
        /// The beatmap has events besides its background and breaks.
        /// </summary>
        internal bool HasStoryboard => events.Exists(e => !(e is EventBackground) && !(e is EventBreak));
    }
}
