/*
 * Enumerates counter kinds and frame time phases; values run from zero in declaration order, so
 * reordering changes them.
 */
namespace osu.Helpers
{
    enum CounterType
    {
        TextureGen,
        TextureUpload,
        NativeText,
        TextureUnload,
        IPCFailedCalls,
    }

    public enum FrameTimeType
    {
        Update,
        Draw,
        SwapBuffer,
        BetweenFrames,
        Sleep,
        Scheduler,
        IPC,
        Empty,
    }
}
