/*
 * Game component that hosts an ImGui frame on each draw and reports whether ImGui wants the mouse
 * or keyboard. Other code registers Action callbacks that issue ImGui calls, and Draw runs them
 * between the renderer's BeforeLayout and AfterLayout. Update copies ImGui's capture flags into
 * UsingMouse and UsingKeyboard for other code to read. The private font helpers find a font file
 * by searching local and system folders, then add it to ImGui's atlas at several sizes. If the
 * font cannot be found they fall back to Tahoma or to ImGui's built-in font.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ImGuiNET;
using System.Numerics;
using Microsoft.Xna.Framework.Input;
using osu.Input;
using ImGuiKey = ImGuiNET.ImGuiKey;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using osu.Graphics.Sprites;
using osu.Constants;

namespace osu.Graphics.Gui
{
    public class ImGuiManager : DrawableGameComponent
    {
        /// <summary>
        /// Draw does nothing while this is null, and Dispose sets it to null, so no frame is opened
        /// after disposal.
        /// </summary>
        public  ImGuiRenderer _renderer;
        private ImGuiStylePtr _style;
        public bool UsingMouse { get; private set; }
        public bool UsingKeyboard { get; private set; }
        private List<Action> _imguiRenderCallbacks = new List<Action>();
        public ImGuiManager(Game game) : base(game)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _renderer = null;
            base.Dispose(disposing);
        }

        public override void Update()
        {
            var io = ImGui.GetIO();
            UsingMouse = io.WantCaptureMouse;
            // UsingKeyboard is also true while a text field is active (WantTextInput), even when
            // WantCaptureKeyboard is false.
            UsingKeyboard = io.WantCaptureKeyboard || io.WantTextInput;
        }

        public override void Draw()
        {
            if (_renderer == null)
                return;

            // BeforeLayout must run before any ImGui calls the callbacks make. The finally block
            // pairs it with AfterLayout, so the frame is closed even if the loop throws.
            _renderer.BeforeLayout();

            try
            {

                // Iterates over a snapshot so a callback may register or unregister callbacks
                // without breaking the enumeration. The Contains check then skips any callback
                // that an earlier one removed during this pass. A callback registered during the
                // pass first runs on the next frame.
                foreach (var callback in _imguiRenderCallbacks.ToArray())
                {
                    if (callback != null && _imguiRenderCallbacks.Contains(callback))
                    {
                        // Each callback has its own catch, so a failing callback is logged and the
                        // remaining ones still run.
                        try
                        {
                            callback();
                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Debug.WriteLine(e.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.ToString());
            }
            finally
            {
                _renderer.AfterLayout();
            }
        }
        /// <summary>
        /// There is no duplicate check: adding the same delegate twice makes it run twice per
        /// frame, and a null is stored but skipped by Draw.
        /// </summary>
        public void RegisterRenderCallback(Action callback)
        {
            _imguiRenderCallbacks.Add(callback);
        }

        /// <summary>
        /// List.Remove drops only the first matching delegate, so a callback added twice needs two
        /// calls before it stops running.
        /// </summary>
        public void UnregisterRenderCallback(Action callback)
        {
            _imguiRenderCallbacks.Remove(callback);
        }
        /// <summary>
        /// Adds the resolved default face at each of the six sizes. When Tahoma is a different
        /// file, its glyphs are merged into each of those sizes, so every size gets its own font
        /// entry combining both files.
        /// </summary>
        private unsafe void LoadOsuFonts(ImGuiIOPtr io)
        {
            // Resolve the default font face and Tahoma
            string fontPath = ResolveFontPath(pText.DefaultFontFace);
            string tahomaPath = ResolveFontPath("Tahoma");
            
            if (string.IsNullOrEmpty(fontPath))
            {
                LoadFallbackFont(io);
                return;
            }

            // Load the font at several sizes
            var glyphRanges = io.Fonts.GetGlyphRangesCyrillic();
            
            float[] sizes = { 16.0f, 20.0f, 24.0f, 36.0f, 48.0f, 64.0f };
            
            foreach (float size in sizes)
            {
                var config = new ImFontConfigPtr(ImGuiNative.ImFontConfig_ImFontConfig());
                
                // Load primary font
                io.Fonts.AddFontFromFileTTF(fontPath, size, config, glyphRanges);
                
                // Merge with Tahoma if it's a different font
                if (!string.IsNullOrEmpty(tahomaPath) && !string.Equals(fontPath, tahomaPath, StringComparison.OrdinalIgnoreCase))
                {
                    var mergeConfig = new ImFontConfigPtr(ImGuiNative.ImFontConfig_ImFontConfig());
                    // MergeMode makes ImGui add these glyphs to the font added just before,
                    // instead of creating a new font.
                    mergeConfig.MergeMode = true; // Merge mode
                    io.Fonts.AddFontFromFileTTF(tahomaPath, size, mergeConfig, glyphRanges);
                }
            }
        }

        /// <summary>
        /// Search order: the fonts directory with .ttf and then .otf, then the name with each
        /// extension relative to the working directory, then the name as given. After that it tries
        /// the system fonts folder via GetSystemFontPath, and finally tahoma.ttf in that folder
        /// when Tahoma was requested. The first file that exists wins. Any exception, or no match
        /// at all, yields null, which callers treat as not found.
        /// </summary>
        private string ResolveFontPath(string fontPath)
        {
            try
            {
                // First try in the Fonts directory
                var localFontPaths = new[]
                {
                    Path.Combine(General.fontsDirectory, fontPath + ".ttf"), // Prefer local fonts/ for consistency
                    Path.Combine(General.fontsDirectory, fontPath + ".otf"),
                    fontPath + ".ttf",
                    fontPath + ".otf",
                    fontPath
                };

                foreach (var path in localFontPaths)
                {
                    if (File.Exists(path))
                        return path;
                }

                // Try Windows system fonts directory
                var systemFontPath = GetSystemFontPath(fontPath);
                if (!string.IsNullOrEmpty(systemFontPath) && File.Exists(systemFontPath))
                    return systemFontPath;

                // If it's Tahoma, try the system fonts folder directly
                if (fontPath.Equals("Tahoma", StringComparison.OrdinalIgnoreCase))
                {
                    var tahomaPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "tahoma.ttf");
                    if (File.Exists(tahomaPath))
                        return tahomaPath;
                }

                // Not found
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Tries four lower-cased spellings, each with .ttf and then .otf, in the system fonts
        /// folder. For "My-Font" the spellings are my-font, my-font, myfont and my-font, so some
        /// probes repeat. Returns null when nothing matches or when any step throws.
        /// </summary>
        private string GetSystemFontPath(string fontName)
        {
            try
            {
                var fontsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
                var supportedExtensions = new[] { ".ttf", ".otf" };
                
                // Try to find font file by name pattern
                var fontVariations = new[]
                {
                    fontName.ToLower(),
                    fontName.ToLower().Replace(" ", ""),
                    fontName.ToLower().Replace("-", ""),
                    fontName.ToLower().Replace("_", "")
                };

                foreach (var variation in fontVariations)
                {
                    foreach (var ext in supportedExtensions)
                    {
                        var controlName = Path.Combine(fontsFolder, variation + ext);
                        if (File.Exists(controlName))
                            return controlName;
                    }
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Adds Tahoma once at size 16 with a null config. If Tahoma cannot be found, or adding it
        /// throws, ImGui's built-in font is used instead.
        /// </summary>
        private unsafe void LoadFallbackFont(ImGuiIOPtr io)
        {
            // Fallback to default system font
            try
            {
                // Use Tahoma as fallback if available in system
                var tahomaPath = ResolveFontPath("Tahoma");
                if (!string.IsNullOrEmpty(tahomaPath))
                {
                    var glyphRanges = io.Fonts.GetGlyphRangesCyrillic();
                    io.Fonts.AddFontFromFileTTF(tahomaPath, 16.0f, null, glyphRanges);
                }
                else
                {
                    // Ultimate fallback to ImGui default font
                    io.Fonts.AddFontDefault();
                }
            }
            catch (Exception)
            {
                // If everything fails, use ImGui default font
                io.Fonts.AddFontDefault();
            }
        }
    }
}
