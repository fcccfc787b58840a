namespace Zallevan.Engine
{
    public static class Engine
    {
        /// <summary>
        /// Work for the drawing thread; the game's draw loop runs it through <see cref="Scheduler.Scheduler.Update"/>.
        /// </summary>
        public static Scheduler.Scheduler GraphicsScheduler { get; } = new();
    }
}
