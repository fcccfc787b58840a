/*
 * Hosts ImGui inside the game loop as a drawable component. Initialize builds the renderer,
 * enables docking and viewports, and loads a font whose bytes are copied into unmanaged memory;
 * the manager only marks itself ready if all of this succeeds. Each Update opens an ImGui frame
 * and pushes the font. It then lays out the demo window, each registered window and each render
 * callback, and keeps the resulting draw data, which Draw later hands to the renderer. Window
 * additions and removals go through the game scheduler, while render callbacks change their list
 * at once.
 */
using System.Runtime.InteropServices;
using GeckoEngine.Gui.Components;
using Hexa.NET.ImGui;
using Microsoft.Xna.Framework;

namespace GeckoEngine.Gui;

public partial class ImGuiManager(GeckoGame game) : DrawableGameComponent(game)
{
    private readonly GeckoGame _game = game;

    public ImGuiRenderer _renderer = null!;
    private bool _demoWindowActive;
    private ImDrawDataPtr? _latestDrawData;
    private ImGuiStylePtr _style;
    /// <summary>
    /// Unmanaged copy of the current font bytes. The atlas is told not to own it, so this class
    /// frees it when the font is replaced or the manager is disposed.
    /// </summary>
    private nint _fontMemory;
    private ImFontPtr _font;
    private bool _initialized;

    public bool ShouldDraw { get; set; } = true;
    public bool ShouldUpdate { get; set; } = true;

    public bool UsingMouse { get; private set; }
    public bool UsingKeyboard { get; private set; }

    private readonly List<WindowComponent> _windows = [];
    /// <summary>
    /// True only between ImGui.Begin and ImGui.End of the current window, so the error handler in
    /// Update can close a window that threw and keep Begin/End balanced.
    /// </summary>
    private bool _windowBegun;
    private readonly List<Action> _renderCallbacks = [];
    private float _scale = 1f;
    
    public override void Initialize()
    {
        try
        {
            _renderer = new ImGuiRenderer(Game);
            var io = ImGui.GetIO();
            io.ConfigFlags |= ImGuiConfigFlags.DockingEnable;
            io.ConfigFlags |= ImGuiConfigFlags.ViewportsEnable;
            if (_game.Host.IsMobile)
            {
                io.ConfigFlags |= ImGuiConfigFlags.DpiEnableScaleFonts;
                // Mobile hosts double the pushed font size each frame, from 16 to 32.
                _scale = 2f;
            }

            LoadFonts(io, Fonts.Tahoma);

            LoadStyle();
            base.Initialize();

            _initialized = true;
        }
        catch (DllNotFoundException e)
        {
            // Missing natives are only logged, not submitted. The manager stays uninitialized, so
            // Update and Draw return immediately.
            _initialized = false;
            _game.Logger.LogError(GeckoCategory.Window,
                $"Failed to load ImGui natives: {e}".AsSpan());
        }
        catch (Exception e)
        {
            _initialized = false;
            _game.Logger.LogError(GeckoCategory.Window,
                $"Failed to initialize ImGui: {e}".AsSpan());
            _game.ErrorSubmission.Submit(e, "ImGui init");
        }
    }

    public void SetFont(byte[] fontData)
    {
        var io = ImGui.GetIO();
        LoadFonts(io, fontData);
    }

    private unsafe void LoadFonts(ImGuiIOPtr io, byte[] fontData)
    {
        // The old font is removed before its backing memory is freed, so reloading replaces the
        // font instead of stacking another one.
        if (_font.Handle != 0)
        {
            io.Fonts.RemoveFont(_font);
        }

        if (_fontMemory != 0)
        {
            Marshal.FreeHGlobal(_fontMemory);
        }
        
        // Configure font.
        var config = new ImFontConfig
        {
            FontDataOwnedByAtlas = 0,
            GlyphMaxAdvanceX = float.MaxValue,
            RasterizerMultiply = 1f,
            RasterizerDensity = 1f,
            MergeMode = 0,
        };

        // Copy font data.
        var fontMemory = Marshal.AllocHGlobal(fontData.Length);
        // Copying into unmanaged memory keeps the pointer handed to the atlas fixed, independent
        // of the managed array.
        fontData.AsSpan().CopyTo(new Span<byte>((void*)fontMemory, fontData.Length));
        _fontMemory = fontMemory;

        // Add the font from memory.
        var font = io.Fonts.AddFontFromMemoryTTF((void*)fontMemory, fontData.Length, ref config);

        // Add default ImGui font.
        config.MergeMode = 1;
        // With MergeMode set to 1, the default ImGui font's glyphs are merged into the font just
        // added rather than becoming a separate font.
        io.Fonts.AddFontDefault(ref config);

        _font = font;
    }

    public override void Draw(GameTime gameTime)
    {
        if (!_initialized)
        {
            return;
        }
        
        if (!_latestDrawData.HasValue)
        {
            return;
        }
        
        if (ShouldDraw && _renderer != null)
        {
            _renderer.Draw(_latestDrawData.Value);
        }
    }

    public override void Update(GameTime gameTime)
    {
        if (!_initialized)
        {
            return;
        }
        
        // No frame is built here, so UsingMouse and UsingKeyboard keep their previous values.
        if (!ShouldUpdate || !ShouldDraw)
        {
            return;
        }

        // The capture flags are read before BeforeLayout, so they reflect the previous frame. When
        // nothing is shown they are forced false, and the game keeps all input.
        if (_windows.Count > 0 || _renderCallbacks.Count > 0 || _demoWindowActive)
        {
            var io = ImGui.GetIO();
            UsingMouse = io.WantCaptureMouse;
            UsingKeyboard = io.WantCaptureKeyboard || io.WantTextInput;
        }
        else
        {
            UsingMouse = false;
            UsingKeyboard = false;
        }
        
        if (_renderer == null)
        {
            return;
        }

        _renderer.BeforeLayout(gameTime);

        bool fontLoaded = _font.Handle != 0;
        if (fontLoaded)
        {
            ImGui.PushFont(_font, 16 * _scale);
        }

        if (_demoWindowActive)
        {
            ImGui.ShowDemoWindow(ref _demoWindowActive);
        }

        // RemoveWindow only schedules the removal, so a window that closes or throws does not
        // change _windows during this loop.
        foreach (var window in _windows)
        {
            try
            {
                UpdateWindow(window);
            }
            catch (Exception e)
            {
                var windowTitle = window.WorkingWindowTitle ?? window.Title;
                _game.Logger.LogError(GeckoCategory.Window,
                    $"Failed to update ImGui window '{windowTitle}': {e}".AsSpan());
                _game.ErrorSubmission.Submit(e, "ImGui window update of " + windowTitle);
                if (_windowBegun)
                {
                    ImGui.End();
                    _windowBegun = false;
                }
                RemoveWindow(window);
            }
        }

        // Iterating over a copy lets a callback register or unregister callbacks while the loop
        // runs.
        foreach (var callback in _renderCallbacks.ToArray())
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                _game.Logger.LogError(GeckoCategory.Window, $"ImGui render callback failed: {e}".AsSpan());
            }
        }

        if (fontLoaded)
        {
            ImGui.PopFont();
        }

        // AfterLayout ends the frame; its draw data is kept for the next Draw call.
        _latestDrawData = _renderer.AfterLayout();
    }

    private void UpdateWindow(WindowComponent window)
    {
        if (!window.PerformedFirstLayout)
        {
            window.BeforeFirstLayout();
            window.PerformedFirstLayout = true;
        }

        int titleHash = window.Title.GetHashCode();

        // The unique id is reassigned only when the title changes, not on every frame.
        if (window.LastTitleHash != titleHash)
        {
            window.LastTitleHash = titleHash;

            AllocateUniqueIdForWindow(window, titleHash);

            // ImGui uses the text after ## only for the window ID. Windows with the same title
            // therefore show the same label but keep separate state.
            window.WorkingWindowTitle = $"{window.Title}##{window.Id}";
        }

        bool visible;
        if (window.AllowUserToClose)
        {
            // Passing IsOpenRef lets the close button clear it, which IsOpen reports after the
            // window ends.
            visible = ImGui.Begin(window.WorkingWindowTitle, ref window.IsOpenRef, window.Flags);
        }
        else
        {
            visible = ImGui.Begin(window.WorkingWindowTitle, window.Flags);
        }

        _windowBegun = true;
        // BeforeLayout and AfterLayout run even when the window is collapsed or clipped; Layout
        // runs only when Begin reports it visible.
        window.BeforeLayout();

        if (visible)
        {
            window.Layout();
        }

        ImGui.End();
        _windowBegun = false;
        window.AfterLayout(visible);

        if (!window.IsOpen)
        {
            window.AfterLastLayout();
            RemoveWindow(window);
        }
    }

    private void AllocateUniqueIdForWindow(WindowComponent window, int titleHash)
    {
        // The count includes the window itself, since its hash was just updated. For example, if
        // two other windows share the title with ids 0 and 1, the count is 3. The loop then moves
        // past any id already taken by a same-titled window.
        var id = _windows.Count(w => w.LastTitleHash == titleHash);

        while (_windows.Any(w => w.LastTitleHash == titleHash && w.Id == id)) id++;

        window.Id = id;
    }

    public void AddWindow(WindowComponent window)
    {
        // Deferred through the scheduler so the list is not changed while Update iterates it.
        _game.Scheduler.Add(() =>
        {
            _windows.Add(window);
        }, true);
    }

    public void RemoveWindow(WindowComponent window)
    {
        _game.Scheduler.Add(() =>
        {
            _windows.Remove(window);
        }, true);
    }

    /// <summary>
    ///     Calls the callback in every GUI frame, after the windows, so it can lay out its own ImGui items.
    /// </summary>
    public void RegisterRenderCallback(Action callback)
    {
        _renderCallbacks.Add(callback);
    }

    public void UnregisterRenderCallback(Action callback)
    {
        _renderCallbacks.Remove(callback);
    }

    public void RemoveAll(Predicate<WindowComponent> predicate)
    {
        // Unlike RemoveWindow, this removes matching windows immediately and skips
        // AfterLastLayout.
        _windows.RemoveAll(predicate);
    }

    public void ShowDemoWindow()
    {
        _demoWindowActive = true;
    }

    protected override void Dispose(bool disposing)
    {
        // Font memory is freed only when initialization succeeded.
        if (disposing && _initialized)
        {
            _renderer?.Dispose();
            Marshal.FreeHGlobal(_fontMemory);
        }

        base.Dispose(disposing);
    }
}
