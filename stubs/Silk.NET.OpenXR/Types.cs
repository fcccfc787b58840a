// Stand-in for the Silk.NET.OpenXR binding: the handles, structures and enums the project names.
namespace Silk.NET.OpenXR
{
    public enum Result
    {
        Success = 0,
        EventUnavailable = 4,
        ErrorRuntimeFailure = -2,
        ErrorRuntimeUnavailable = -51,
    }

    public enum StructureType
    {
        TypeUnknown = 0,
        TypeSessionCreateInfo = 8,
        TypeSessionBeginInfo = 10,
        TypeFrameState = 44,
        TypeFrameBeginInfo = 46,
        TypeFrameEndInfo = 12,
        TypeEventDataBuffer = 16,
        TypeEventDataSessionStateChanged = 18,
        TypeReferenceSpaceCreateInfo = 37,
        TypeFrameWaitInfo = 33,
        TypeSwapchainImageAcquireInfo = 55,
        TypeSwapchainImageWaitInfo = 56,
        TypeSwapchainImageReleaseInfo = 57,
    }

    public enum SessionState
    {
        Unknown,
        Idle,
        Ready,
        Synchronized,
        Visible,
        Focused,
        Stopping,
        LossPending,
        Exiting,
    }

    public enum SessionCreateFlags : ulong
    {
        None = 0,
    }

    public enum ReferenceSpaceType
    {
        View = 1,
        Local = 2,
        Stage = 3,
    }

    public enum ViewConfigurationType
    {
        PrimaryMono = 1,
        PrimaryStereo = 2,
    }

    public struct Instance
    {
        public ulong Handle;
        public Instance(ulong handle) => Handle = handle;
    }

    public struct Session
    {
        public ulong Handle;
        public Session(ulong handle) => Handle = handle;
    }

    public struct Swapchain
    {
        public ulong Handle;
        public Swapchain(ulong handle) => Handle = handle;
    }

    public struct Space
    {
        public ulong Handle;
        public Space(ulong handle) => Handle = handle;
    }

    public struct Quaternionf
    {
        public float X, Y, Z, W;
        public Quaternionf(float x, float y, float z, float w) => (X, Y, Z, W) = (x, y, z, w);
    }

    public struct Vector3f
    {
        public float X, Y, Z;
        public Vector3f(float x, float y, float z) => (X, Y, Z) = (x, y, z);
    }

    public struct Posef
    {
        public Quaternionf Orientation;
        public Vector3f Position;
    }

    public struct SessionCreateInfo
    {
        public StructureType Type;
        public SessionCreateFlags CreateFlags;
        public ulong SystemId;
    }

    public struct ReferenceSpaceCreateInfo
    {
        public StructureType Type;
        public ReferenceSpaceType ReferenceSpaceType;
        public Posef PoseInReferenceSpace;
    }

    public unsafe struct EventDataBuffer
    {
        public StructureType Type;
        public void* Next;
        public fixed byte Varying[4000];
    }

    public unsafe struct EventDataSessionStateChanged
    {
        public StructureType Type;
        public void* Next;
        public Session Session;
        public SessionState State;
        public long Time;
    }

    public struct SessionBeginInfo
    {
        public StructureType Type;
        public ViewConfigurationType PrimaryViewConfigurationType;
    }

    public struct FrameState
    {
        public StructureType Type;
        public long PredictedDisplayTime;
        public long PredictedDisplayPeriod;
        public uint ShouldRender;
    }

    public struct FrameWaitInfo
    {
        public StructureType Type;
    }

    public struct FrameBeginInfo
    {
        public StructureType Type;
    }

    public enum EnvironmentBlendMode
    {
        Opaque = 1,
        Additive = 2,
        AlphaBlend = 3,
    }

    public struct FrameEndInfo
    {
        public StructureType Type;
        public long DisplayTime;
        public EnvironmentBlendMode EnvironmentBlendMode;
        public uint LayerCount;
    }

    public struct SwapchainImageAcquireInfo
    {
        public StructureType Type;
    }

    public struct SwapchainImageWaitInfo
    {
        public StructureType Type;
        public long Timeout;
    }

    public struct SwapchainImageReleaseInfo
    {
        public StructureType Type;
    }
}
