/*
 * Runs an OpenXR session on top of the SDL GPU device. The constructor loads the OpenXR library
 * and sets SDL global properties so that creating the GPU device also creates an XR instance and
 * writes its handle and system id into two unmanaged slots. Initialize, called after the device
 * exists, reads those slots and creates the session, a swapchain of viewport size and a local
 * reference space. Each frame, PollEvents advances the session state, BeginFrame and EndFrame
 * bracket the frame once the session runs, and BeginDraw and EndDraw bind and release one
 * swapchain image as the render target.
 */
using Microsoft.Xna.Framework.Graphics;
using NotEnoughLogs;
using SDL3;
using Silk.NET.OpenXR;
using XrSession = Silk.NET.OpenXR.Session;
using XrSwapchain = Silk.NET.OpenXR.Swapchain;
using XrSpace = Silk.NET.OpenXR.Space;
using XrInstance = Silk.NET.OpenXR.Instance;
using System.Runtime.InteropServices;

namespace GeckoEngine.OpenXR;

public class XRManager : IDisposable
{
    private readonly GeckoGame _game;
    private readonly SdlNativeContext _nativeContext;
    private readonly XR _xr;

    private XrInstance _instance;
    private XrSession _session;
    private XrSwapchain _swapchain;
    /// <summary>
    /// Render targets for the swapchain images, filled by Initialize and indexed by the acquired
    /// image index.
    /// </summary>
    private RenderTarget2D[] _textures = null!;
    private nint _swapchainHandle;
    private SessionState _sessionState = SessionState.Idle;
    /// <summary>
    /// Filled by WaitFrame in BeginFrame. Its predicted display time feeds EndFrame, and
    /// ShouldRender decides whether drawing is skipped.
    /// </summary>
    private FrameState _frameState = new()
    {
        Type = StructureType.TypeFrameState
    };
    private XrSpace _space;
    /// <summary>
    /// True between a successful BeginSession and a Stopping, Exiting or LossPending event;
    /// BeginFrame and EndFrame do nothing while it is false.
    /// </summary>
    private bool _running;
    /// <summary>
    /// Stays uint.MaxValue until BeginDraw acquires the first image.
    /// </summary>
    private uint _swapchainIndex = uint.MaxValue;
    /// <summary>
    /// Unmanaged 8-byte slots that SDL writes the instance handle and system id into; both are
    /// freed in Dispose.
    /// </summary>
    private readonly nint _instancePtr;
    private readonly nint _systemIdPtr;

    public unsafe XRManager(GeckoGame game)
    {
        _game = game;

        // Throws with SDL's error text when the OpenXR library cannot be loaded, before anything
        // is allocated.
        if (!XrCustomInterop.SDL_OpenXR_LoadLibrary())
        {
            throw new Exception($"Failed to load OpenXR library: {SDL.SDL_GetError()}");
        }

        SdlNativeContext context = new SdlNativeContext();
        _xr = new XR(context);
        _nativeContext = context;

        // Both slots are zeroed so that Initialize can tell an unwritten handle from a real one.
        _instancePtr = Marshal.AllocHGlobal(sizeof(ulong));
        _systemIdPtr = Marshal.AllocHGlobal(sizeof(ulong));
        *(ulong*)_instancePtr = 0;
        *(ulong*)_systemIdPtr = 0;

        var props = SDL.SDL_GetGlobalProperties();
        // These global properties apply to the next SDL GPU device created: they enable XR and
        // direct the instance and system id out through the pointers.
        SDL.SDL_SetBooleanProperty(props, "SDL.gpu.device.create.xr.enable", true);
        SDL.SDL_SetPointerProperty(props, "SDL.gpu.device.create.xr.instance_out", _instancePtr);
        SDL.SDL_SetPointerProperty(props, "SDL.gpu.device.create.xr.system_id_out", _systemIdPtr);

        AppMetadata metadata = game.Metadata;
        SDL.SDL_SetStringProperty(props, "SDL.gpu.device.create.xr.application.name", metadata.AppName);
        SDL.SDL_SetNumberProperty(props, "SDL.gpu.device.create.xr.application.version", metadata.AppVersion);
        SDL.SDL_SetStringProperty(props, "SDL.gpu.device.create.xr.engine.name", metadata.EngineName);
        SDL.SDL_SetNumberProperty(props, "SDL.gpu.device.create.xr.engine.version", metadata.EngineVersion);
    }

    /// <summary>
    /// Any result other than Success throws, with the result named in the message.
    /// </summary>
    private static void ThrowIfFailure(Result result)
    {
        if (result != Result.Success)
        {
            throw new Exception($"OpenXR call failed: {result}");
        }
    }

    public unsafe bool Initialize()
    {
        ulong rawInstance = (ulong)Marshal.ReadInt64(_instancePtr);
        ulong systemId = (ulong)Marshal.ReadInt64(_systemIdPtr);
        // Zero in either slot means the GPU device did not create an XR instance. This is the only
        // case that returns false; later failures throw.
        if (rawInstance == 0 || systemId == 0)
        {
            _game.Logger.LogWarning(GeckoCategory.OpenXR, "OpenXR handle was not populated");
            return false;
        }

        _instance = new XrInstance(rawInstance);
        // The raw instance handle is also handed to the native context the XR API was built on.
        _nativeContext.Instance = rawInstance;

        XrSession? session = _game.GraphicsDevice.CreateXrSession(new SessionCreateInfo
        {
            Type = StructureType.TypeSessionCreateInfo,
            CreateFlags = 0,
            SystemId = systemId
        });
        if (session == null)
        {
            throw new Exception("Failed to create XR session");
        }

        _session = session.Value;

        Viewport viewport = _game.GraphicsDevice.Viewport;
        // The swapchain matches the current viewport size and comes with one render target per
        // image, plus a native handle kept for destruction.
        XrSwapchain? swapchain = _game.GraphicsDevice.CreateXrSwapchain(session.Value, viewport.Width, viewport.Height, out RenderTarget2D[] textures, out nint textureHandle);
        if (swapchain == null)
        {
            throw new Exception("Failed to create XR swapchain");
        }

        _swapchain = swapchain.Value;
        _textures = textures;
        _swapchainHandle = textureHandle;

        // A local reference space with an identity pose: no rotation, and the origin at zero.
        ReferenceSpaceCreateInfo spaceInfo = new ReferenceSpaceCreateInfo
        {
            Type = StructureType.TypeReferenceSpaceCreateInfo,
            ReferenceSpaceType = ReferenceSpaceType.Local,
            PoseInReferenceSpace = new Posef
            {
                Orientation = new Quaternionf(0.0f, 0.0f, 0.0f, 1.0f),
                Position = new Vector3f(0.0f, 0.0f, 0.0f)
            }
        };
        ThrowIfFailure(_xr.CreateReferenceSpace(_session, &spaceInfo, ref _space));
        
        return true;
    }
    
    public unsafe void PollEvents()
    {
        EventDataBuffer eventData = default;
        while (true)
        {
            // The buffer is reused for every event, so its Type is reset before each poll.
            eventData.Type = StructureType.TypeEventDataBuffer;
            Result eventResult = _xr.PollEvent(_instance, ref eventData);
            // EventUnavailable ends the loop once the queue is drained; negative results are
            // OpenXR errors and throw.
            if (eventResult == Result.EventUnavailable)
            {
                break;
            }
            
            if (eventResult < 0)
            {
                throw new Exception($"Unexpected result during XR update: {eventResult}");
            }

            if (eventData.Type == StructureType.TypeEventDataSessionStateChanged)
            {
                // The generic buffer is reinterpreted as a session state event only after its Type
                // says so.
                EventDataSessionStateChanged* stateChangedEvent = (EventDataSessionStateChanged*)&eventData;
                _game.Logger.LogInfo(GeckoCategory.OpenXR, $"Session state changed to {stateChangedEvent->State}");
                
                _sessionState = stateChangedEvent->State;
                // Ready begins the session. Stopping ends it and stops frames. Exiting and
                // LossPending stop frames without ending the session here.
                if (stateChangedEvent->State == SessionState.Ready)
                {
                    BeginSession();
                }
                else if (stateChangedEvent->State == SessionState.Stopping)
                {
                    ThrowIfFailure(_xr.EndSession(_session));
                    _running = false;
                }
                else if (stateChangedEvent->State == SessionState.Exiting || stateChangedEvent->State == SessionState.LossPending)
                {
                    _running = false;
                }
            }
        }
    }

    private unsafe void BeginSession()
    {
        SessionBeginInfo beginInfo = new SessionBeginInfo
        {
            Type = StructureType.TypeSessionBeginInfo,
            PrimaryViewConfigurationType = ViewConfigurationType.PrimaryStereo
        };

        // The session begins with the primary stereo view configuration; a failure throws and
        // leaves _running false.
        Result result = _xr.BeginSession(_session, ref beginInfo);
        if (result != Result.Success)
        {
            throw new Exception($"Failed to begin session: {result}");
        }
        
        _running = true;
    }

    public unsafe void BeginFrame()
    {
        if (!_running) return;
        
        FrameWaitInfo waitInfo = new FrameWaitInfo
        {
            Type = StructureType.TypeFrameWaitInfo
        };
        // The frame state is a field of this object, so it is pinned while WaitFrame writes into
        // it.
        fixed (FrameState* frameState = &_frameState)
        {
            ThrowIfFailure(_xr.WaitFrame(_session, &waitInfo, frameState));
        }

        FrameBeginInfo beginInfo = new FrameBeginInfo()
        {
            Type = StructureType.TypeFrameBeginInfo
        };
        ThrowIfFailure(_xr.BeginFrame(_session, &beginInfo));

        // When the runtime says not to render, the game's draw for this frame is suppressed,
        // though the frame has still begun.
        if (_frameState.ShouldRender == 0)
        {
            _game.SuppressDraw();
        }
    }

    /// <summary>
    /// Ends the frame BeginFrame began, for the display time it predicted. Like BeginFrame, it does
    /// nothing until the session runs.
    /// </summary>
    public unsafe void EndFrame()
    {
        if (!_running) return;

        // PredictedDisplayTime comes from the WaitFrame in the latest BeginFrame, so EndFrame must
        // follow that call within the same frame.
        FrameEndInfo endInfo = new FrameEndInfo
        {
            Type = StructureType.TypeFrameEndInfo,
            DisplayTime = _frameState.PredictedDisplayTime,
            EnvironmentBlendMode = EnvironmentBlendMode.Opaque
        };
        ThrowIfFailure(_xr.EndFrame(_session, &endInfo));
    }

    /// <summary>
    /// Needs a successful Initialize, since it uses the swapchain and render targets created there;
    /// unlike BeginFrame, it does not check _running.
    /// </summary>
    public unsafe void BeginDraw()
    {
        SwapchainImageAcquireInfo acquireInfo = new SwapchainImageAcquireInfo
        {
            Type = StructureType.TypeSwapchainImageAcquireInfo
        };
        // The runtime picks the next image and writes its index into _swapchainIndex.
        ThrowIfFailure(_xr.AcquireSwapchainImage(_swapchain, &acquireInfo, ref _swapchainIndex));

        // The wait uses the largest timeout, so it blocks until the image is ready.
        SwapchainImageWaitInfo waitInfo = new SwapchainImageWaitInfo
        {
            Type = StructureType.TypeSwapchainImageWaitInfo,
            Timeout = long.MaxValue
        };
        ThrowIfFailure(_xr.WaitSwapchainImage(_swapchain, &waitInfo));

        _game.GraphicsDevice.SetRenderTarget(_textures[_swapchainIndex]);
    }

    /// <summary>
    /// Must follow BeginDraw. It releases the acquired image and sets the render target back to
    /// null, the back buffer.
    /// </summary>
    public unsafe void EndDraw()
    {
        SwapchainImageReleaseInfo releaseInfo = new SwapchainImageReleaseInfo
        {
            Type = StructureType.TypeSwapchainImageReleaseInfo
        };
        ThrowIfFailure(_xr.ReleaseSwapchainImage(_swapchain, &releaseInfo));
        
        _game.GraphicsDevice.SetRenderTarget(null);
    }

    public void Dispose()
    {
        // XR is disabled in the global properties first, so later GPU devices are created without
        // it.
        SDL.SDL_SetBooleanProperty(SDL.SDL_GetGlobalProperties(), "SDL.gpu.device.create.xr.enable", false);
        // Errors from tearing down the swapchain, session, instance and XR API are caught and
        // ignored, so the unmanaged slots are still freed.
        try
        {
            _game.GraphicsDevice?.DestroyXrSwapchain(_swapchain, _swapchainHandle);
            _xr.DestroySession(_session);
            _xr.DestroyInstance(_instance);
            _xr.Dispose();
        } catch (Exception) {}
        
        Marshal.FreeHGlobal(_instancePtr);
        Marshal.FreeHGlobal(_systemIdPtr);
        GC.SuppressFinalize(this);
    }
}
