// Stand-in for the Silk.NET.OpenXR binding: plain, as no OpenXR runtime is present. Calls that need
// the runtime answer ErrorRuntimeUnavailable, polling finds no events, and destroying succeeds.
using System;
using Silk.NET.Core.Contexts;

namespace Silk.NET.OpenXR
{
    public unsafe class XR : IDisposable
    {
        public INativeContext Context { get; }

        public XR(INativeContext context)
        {
            Context = context;
        }

        public Result CreateReferenceSpace(Session session, ReferenceSpaceCreateInfo* createInfo, ref Space space) => Result.ErrorRuntimeUnavailable;
        public Result PollEvent(Instance instance, ref EventDataBuffer eventData) => Result.EventUnavailable;
        public Result BeginSession(Session session, ref SessionBeginInfo beginInfo) => Result.ErrorRuntimeUnavailable;
        public Result EndSession(Session session) => Result.ErrorRuntimeUnavailable;
        public Result WaitFrame(Session session, FrameWaitInfo* frameWaitInfo, FrameState* frameState) => Result.ErrorRuntimeUnavailable;
        public Result BeginFrame(Session session, FrameBeginInfo* frameBeginInfo) => Result.ErrorRuntimeUnavailable;
        public Result EndFrame(Session session, FrameEndInfo* frameEndInfo) => Result.ErrorRuntimeUnavailable;
        public Result AcquireSwapchainImage(Swapchain swapchain, SwapchainImageAcquireInfo* acquireInfo, ref uint index) => Result.ErrorRuntimeUnavailable;
        public Result WaitSwapchainImage(Swapchain swapchain, SwapchainImageWaitInfo* waitInfo) => Result.ErrorRuntimeUnavailable;
        public Result ReleaseSwapchainImage(Swapchain swapchain, SwapchainImageReleaseInfo* releaseInfo) => Result.ErrorRuntimeUnavailable;
        public Result DestroySession(Session session) => Result.Success;
        public Result DestroyInstance(Instance instance) => Result.Success;

        public void Dispose() => Context?.Dispose();
    }
}
