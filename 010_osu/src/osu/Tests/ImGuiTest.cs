/*
 * Adds a single button to a scrollable test area; clicking it hooks RenderImGui into the game's
 * ImGui host and opens a test window. RenderImGui draws each window whose bool flag is set, and
 * ImGui's close buttons write those flags back through the ref arguments. The image test window
 * loads a pTexture from the resource store or from disk, then binds it to the renderer of the
 * active graphics backend to get a handle ImGui can draw. The handle, the pTexture, the size, the
 * path and the status text are shared state. ClearTestImage runs before every load, so the
 * previous texture is unbound and disposed before a new one replaces it.
 */
using Hexa.NET.ImGui;
using Microsoft.Xna.Framework;
using osu.GameplayElements.Scoring;
using osu.Graphics;
using osu.Graphics.UserInterface;
using osu.Helpers;
using System;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using Vector2 = System.Numerics.Vector2;
using Vector3 = System.Numerics.Vector3;
using Vector4 = System.Numerics.Vector4;

namespace osu.Tests
{
    class ImGuiTest
    {
        /// <summary>
        /// Scrollable area that RunTest adds the launch button's sprites to and sizes to fit them.
        /// </summary>
        pScrollableArea scrollableArea;
        bool _showTestWindow = false;
        
        
        //ImGui demos
        bool _showImGuiDemo = false;
        /// <summary>
        /// Each _show flag controls whether its window is drawn; the ImGui close buttons and the
        /// buttons in the main window set or clear them.
        /// </summary>
        bool _showImGuiSecondaryWindow = false;
        
        /// <summary>
        /// RGB components scaled to the 0..1 range by dividing by 255; both windows' colour editors
        /// change this same field.
        /// </summary>
        private Vector3 _clearColor = new Vector3(114f / 255f, 144f / 255f, 154f / 255f);
        
        /// <summary>
        /// Shared by the sliders in both windows, which use different ranges (0..1 and 0..100), so
        /// moving one changes the value shown by the other.
        /// </summary>
        private float _testSlider = 0.0f;
        /// <summary>
        /// Ensures RenderImGui is registered with the GUI host only once, however many times the
        /// launch button is clicked.
        /// </summary>
        private bool _isRegistered = false;
        
        //Imageload test
        private IntPtr _testImageTexture = IntPtr.Zero;
        private bool _showImageTestWindow = false;
        /// <summary>
        /// Pixel size of the bound texture, taken from the pTexture on a successful bind and reset
        /// to zero by ClearTestImage.
        /// </summary>
        private Vector2 _imageSize = Vector2.Zero;
        private string _loadedImagePath = "";
        /// <summary>
        /// Names offered in the combo box; LoadTestImage tries each name against several
        /// resource-store and file lookups.
        /// </summary>
        private string[] _testImages = { "menu-background@2x.png", "playfield", "menu5-osu" };
        /// <summary>
        /// Index into _testImages; it is only ever set from the combo loop's index, so it stays
        /// within the array bounds.
        /// </summary>
        private int _selectedImageIndex = 0;
        private string _imageLoadStatus = "No image loaded";
        /// <summary>
        /// Holds the pTexture only after a successful bind, so ClearTestImage can dispose it once
        /// its handle has been unbound.
        /// </summary>
        private pTexture _loadedImageTexture = null; // Keep reference to prevent disposal
        
        // Direct ImGui Image call using ulong texture ID (64-bit compatible)
        [System.Runtime.InteropServices.DllImport("cimgui", EntryPoint = "igImage", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void igImage_U64(
            ulong user_texture_id,
            System.Numerics.Vector2 image_size,
            System.Numerics.Vector2 uv0,
            System.Numerics.Vector2 uv1,
            System.Numerics.Vector4 tint_col,
            System.Numerics.Vector4 border_col);
        
        
        /// <summary>
        /// The area must already exist, since RunTest adds sprites to its SpriteManager.
        /// </summary>
        public ImGuiTest(pScrollableArea scrollableArea)
        {
            this.scrollableArea = scrollableArea;
        }

        public void RunTest()
        {
            // Top of the launch button; the content height below is derived from it.
            float startY = 80;
        
            // Simple test button that opens ImGui window
            pButton testImGuiButton = new pButton("Open Test ImGui", new Microsoft.Xna.Framework.Vector2(50, startY), new Microsoft.Xna.Framework.Vector2(180, 40), 1f, Color.Green, (sender, e) => OpenTestImGui());
            scrollableArea.SpriteManager.Add(testImGuiButton.SpriteCollection);
        
            // The content height is 80 + 40 = 120, which reaches the bottom edge of the
            // 40-pixel-high button so the area can scroll to it.
            scrollableArea.SetContentDimensions(new Microsoft.Xna.Framework.Vector2(550, startY + 40));
        }

        private void OpenTestImGui()
        {
            // Only register once, then just toggle visibility
            if (!_isRegistered)
            {
                // Registering hands RenderImGui to the GUI host, which calls it to draw; after
                // this, later clicks only set the visibility flag.
                GameBase.Instance.Gui.RegisterRenderCallback(RenderImGui);
                _isRegistered = true;
            }
            _showTestWindow = true;
        }

        public void RenderImGui()
        {
            if (_showTestWindow)
            {
                // Begin clears _showTestWindow through the ref when the window's close button is
                // used, so the outer check skips the window on the next call.
                if (ImGui.Begin("ImGui Test Window", ref _showTestWindow))
                {
                    ImGui.Text("Hello from ImGuiTest!");
                    ImGui.Separator();
                    
                    ImGui.SliderFloat("Test Slider", ref _testSlider, 0.0f, 1.0f);
                    ImGui.ColorEdit3("Color", ref _clearColor);
                    
                    ImGui.Separator();
                    if (ImGui.Button("Show ImGui Demo"))
                    {
                        _showImGuiDemo = true;
                    }
                        
                    if (ImGui.Button("Show ImGui Secondary Window"))
                    {
                        if (!_showImGuiSecondaryWindow)
                        {
                            _showImGuiSecondaryWindow = true;
                        }
                    }
                    
                    if (ImGui.Button("Show Image Test Window"))
                    {
                        if (!_showImageTestWindow)
                        {
                            _showImageTestWindow = true;
                        }
                    }
                    if (ImGui.Button("Reopen This Window"))
                    {
                        if (!_showTestWindow)
                        {
                            _showTestWindow = true;
                        }
                    }
                    if (ImGui.Button("Close ImGui Demo"))
                    {
                        _showImGuiDemo = false;
                    }
                        
                        
                    ImGui.Separator();
                    ImGui.Text($"FPS: {ImGui.GetIO().Framerate:F1}");
                    // Milliseconds per frame are derived from the frame rate; for example, 60 fps
                    // gives 1000 / 60 = 16.67 ms.
                    ImGui.Text($"Frame Time: {1000.0f / ImGui.GetIO().Framerate:F2} ms");
                    ImGui.Separator();
                    
                    // Status info
                    ImGui.Text("This test window is rendered from ImGuiTest class!");
                    ImGui.Separator();
                    ImGui.Text($"Window open: {_showTestWindow}");
                    ImGui.Text($"Secondary window open: {_showImGuiSecondaryWindow}");
                    ImGui.Text($"Image test window open: {_showImageTestWindow}");
                    ImGui.Text($"Demo window open: {_showImGuiDemo}");
                    
                }
                // End sits outside the if because ImGui requires every Begin to be paired with
                // End, even when Begin returns false for a collapsed window.
                ImGui.End();
            }
                    
            if (_showImGuiDemo)
            {
                // No flag is passed by reference here, so _showImGuiDemo only turns false through
                // the Close ImGui Demo button in the main window.
                ImGui.ShowDemoWindow();
            }
                    
            if (_showImGuiSecondaryWindow)
            {
                if (ImGui.Begin("My Demo Window", ref _showImGuiSecondaryWindow))
                {
                    ImGui.Text("This is a manual demo window to test if basic windows work!");
                    ImGui.Separator();
                            
                    // Test basic widgets
                    ImGui.Button("Test Button");
                    ImGui.SliderFloat("Test Slider", ref _testSlider, 0.0f, 100.0f);
                    
                    // Color picker test
                    ImGui.Text("Colors:");
                    ImGui.ColorEdit3("Test Color", ref _clearColor);
                    
                    // Tree test
                    if (ImGui.TreeNode("Test Tree"))
                    {
                        ImGui.Text("Tree content");
                        // TreePop is only called when TreeNode returned true, which matches
                        // ImGui's push/pop pairing for open nodes.
                        ImGui.TreePop();
                    }
                            
                    if (ImGui.Button("Close This Demo"))
                    {
                        _showImGuiSecondaryWindow = false;
                    }
                }
                ImGui.End();
            }
            //ImGui image test window
            if (_showImageTestWindow)
            {
                RenderImageTestWindow();
            }
        }
        
        /// <summary>
        /// Draws the image picker, the load and clear buttons, the status lines and the scaled
        /// preview, all from the shared image fields.
        /// </summary>
        private void RenderImageTestWindow()
        {
            if (ImGui.Begin("Image Load Test", ref _showImageTestWindow))
            {
                ImGui.Text("Image Loading Test");
                ImGui.Separator();
                
                // Image selection dropdown
                if (ImGui.BeginCombo("Select Image", _testImages[_selectedImageIndex]))
                {
                    for (int i = 0; i < _testImages.Length; i++)
                    {
                        // Highlights the current entry; SetItemDefaultFocus then moves keyboard
                        // focus to it when the combo opens.
                        bool is_selected = (_selectedImageIndex == i);
                        if (ImGui.Selectable(_testImages[i], is_selected))
                        {
                            _selectedImageIndex = i;
                        }
                        
                        if (is_selected)
                            ImGui.SetItemDefaultFocus();
                    }
                    ImGui.EndCombo();
                }
                // Load Button
                if (ImGui.Button("Load Selected Image"))
                {
                    // Loading goes through LoadTestImage, which first clears any image already
                    // shown.
                    LoadTestImage(_testImages[_selectedImageIndex]);
                }
                // Keeps the Clear Image button on the same row as the Load button.
                ImGui.SameLine();
                
                ImGui.SameLine();
                if (ImGui.Button("Clear Image"))
                {
                    ClearTestImage();
                }
                
                ImGui.Separator();
                
                // Status
                ImGui.Text($"Status: {_imageLoadStatus}");
                // The path is only non-empty after a successful bind, so the path and size lines
                // appear only while an image is loaded.
                if (!string.IsNullOrEmpty(_loadedImagePath))
                {
                    ImGui.Text($"Loaded: {_loadedImagePath}");
                    ImGui.Text($"Size: {_imageSize.X} x {_imageSize.Y}");
                }
                
                ImGui.Separator();
                
                // Display loaded image
                if (_testImageTexture != IntPtr.Zero)
                {
                    ImGui.Text("Loaded Image Preview:");
                    
                    // Scale down large images for display
                    Vector2 displaySize = _imageSize;
                    float maxWidth = 400;
                    float maxHeight = 300;
                    
                    // Scaling uses the smaller of the two ratios so the aspect ratio is kept and
                    // both limits are met; for example, 1920x1080 gives ratios 0.208 and 0.278, so
                    // the preview is 400x225.
                    if (displaySize.X > maxWidth || displaySize.Y > maxHeight)
                    {
                        float scaleX = maxWidth / displaySize.X;
                        float scaleY = maxHeight / displaySize.Y;
                        float scale = Math.Min(scaleX, scaleY);
                        
                        displaySize.X *= scale;
                        displaySize.Y *= scale;
                    }
                    
                    // Display the actual texture with ImGui.Image using proper ulong encoding
                    ImGui.Text($"Texture handle: {_testImageTexture}");
                    
                    // Use proper ImGui.Image function with ulong texture ID
                    ImageTextureId(_testImageTexture, displaySize);
                    
                    

                    
                    // Show texture info on hover
                    if (ImGui.IsItemHovered())
                    {
                        // IsItemHovered refers to the last item submitted, which is the image
                        // drawn just above.
                        ImGui.SetTooltip($"Original size: {_imageSize.X} x {_imageSize.Y}\nClick to see full size info");
                    }
                    
                }
                else
                {
                    ImGui.Text("No image loaded");
                }
            }
            ImGui.End();
        }
        
        // Proper ImGui.Image implementation that encodes texture ID as ulong
        private static void ImageTextureId(IntPtr textureId, Vector2 size)
        {
            // On 32-bit processes, the pointer is cast through uint so the handle is zero-extended
            // into the ulong the native igImage expects, rather than sign-extended. UVs from (0,0)
            // to (1,1) show the whole texture, the white tint leaves its colours unchanged, and
            // the border is fully transparent.
            if (IntPtr.Size == 4) // 32-bit: pass the texture ID as ulong through igImage_U64
            {
                igImage_U64(
                    (uint)textureId.ToInt32(),      // Convert to ulong properly
                    size,
                    new Vector2(0, 0),              // UV0
                    new Vector2(1, 1),              // UV1
                    new Vector4(1.0f, 1.0f, 1.0f, 1.0f),  // Tint color
                    new Vector4(0, 0, 0, 0)         // Border color
                );
            }
            else // 64-bit: use the regular ImGui.Image
            {
                // On 64-bit processes, the IntPtr handle is passed to the managed ImGui.Image
                // overload as it is.
                ImGui.Image(textureId, size);
            }
        }
        
        // Image testing methods
        private void LoadTestImage(string imageName)
        {
            // Any exception from the lookups or from binding ends up as the status text instead of
            // leaving this method.
            try
            {
                _imageLoadStatus = $"Loading {imageName}...";
                // Clearing first unbinds and disposes the previous image, so a failed load leaves
                // nothing on screen rather than the old image.
                ClearTestImage(); // Clear previous image
                
                pTexture texture = null;
                string loadedFrom = null;
                
                // Try ResourceStore first
                texture = pTexture.FromResourceStore(imageName);
                if (texture != null)
                {
                    loadedFrom = $"ResourceStore: {imageName}";
                }
                
                
                // Try ResourceStore without extension
                if (texture == null)
                {
                    string nameWithoutExt = Path.GetFileNameWithoutExtension(imageName);
                    texture = pTexture.FromResourceStore(nameWithoutExt);
                    if (texture != null)
                    {
                        loadedFrom = $"ResourceStore: {nameWithoutExt}";
                    }
                }
                
                // Try actual file loading
                if (texture == null)
                {
                    // Try as relative path
                    texture = TryLoadFromFile(Path.Combine(osu.Constants.General.backgroundsDirectory, imageName), out loadedFrom);
                }
                
                // Try with .png if original had no extension
                if (texture == null && Path.GetExtension(imageName).Length == 0)
                {
                    // This step only runs for names without an extension, such as "menu5-osu"
                    // becoming the backgrounds-directory path plus "menu5-osu.png".
                    texture = TryLoadFromFile(Path.Combine(osu.Constants.General.backgroundsDirectory, imageName) + ".png", out loadedFrom);
                }
                
                // Try as-is (might be absolute path)
                if (texture == null)
                {
                    // Last resort: the name is used as a path relative to the working directory,
                    // or as an absolute path, with ".png" added when the name has no extension.
                    texture = TryLoadFromFile(imageName, out loadedFrom);
                    if (texture == null && Path.GetExtension(imageName).Length == 0)
                    {
                        texture = TryLoadFromFile(imageName + ".png", out loadedFrom);
                    }
                }
                
                if (texture != null)
                {
                    // BindTextureToImGui sets the handle, the size, the path and the status text;
                    // when the bind fails, its failure message stays in place because this method
                    // only overwrites the status on success.
                    BindTextureToImGui(texture, imageName);
                    // Only set the reference if binding was successful
                    if (_testImageTexture != IntPtr.Zero)
                    {
                        // Keeping the texture here means the object whose handle ImGui is drawing
                        // stays reachable until ClearTestImage disposes it.
                        _loadedImageTexture = texture; // Keep reference to prevent disposal
                        _imageLoadStatus = $"Successfully loaded {imageName} from {loadedFrom}";
                    }
                }
                else
                {
                    // Reached only after all six lookups have returned null.
                    _imageLoadStatus = $"Failed to load {imageName}";
                }
            }
            catch (Exception ex)
            {
                _imageLoadStatus = $"Error loading {imageName}: {ex.Message}";
            }
        }
        
        /// <summary>
        /// Returns null when the path is null or empty or when no file exists there; loadedFrom is
        /// only set to the path when FromFile returns a texture.
        /// </summary>
        private pTexture TryLoadFromFile(string path, out string loadedFrom)
        {
            // An out parameter must be assigned on every return path, so it starts as null.
            loadedFrom = null;
            
            if (string.IsNullOrEmpty(path))
                return null;
                
            // Check if file exists before trying to load
            if (!File.Exists(path))
            {
                return null;
            }
            
            // Load the texture
            pTexture texture = pTexture.FromFile(path);
            if (texture != null)
            {
                loadedFrom = path;
            }
            
            return texture;
        }
        
        /// <summary>
        /// Only the first branch whose backend flag is on and whose texture object for that backend
        /// is non-null binds. If none match, the handle stays at the zero value left by
        /// ClearTestImage, and the failure message is shown.
        /// </summary>
        private void BindTextureToImGui(pTexture texture, string imageName)
        {
            try
            {
                // Bind the actual texture directly
                if (GameBase.D3D && texture.TextureXna != null)
                {
                    // DirectX 9
                    _testImageTexture = GameBase.Instance.Gui._renderer.BindDirectXTexture(texture.TextureXna);
                }
                else if (GameBase.OGL && texture.TextureGl != null)
                {
                    // OpenGL
                    _testImageTexture = GameBase.Instance.Gui._renderer.BindOpenGLTexture(texture.TextureGl, false);
                }
                else if (GameBase.DX11 && texture.TextureDx11 != null)
                {
                    // DirectX 11
                    _testImageTexture = GameBase.Instance.Gui._renderer.BindDirectX11Texture(texture.TextureDx11, false);
                }
                
                // Check if binding was successful
                if (_testImageTexture != IntPtr.Zero)
                {
                    // The display size comes from the pTexture's own width and height, which the
                    // preview later scales to fit.
                    _imageSize = new Vector2(texture.Width, texture.Height);
                    _loadedImagePath = imageName;
                    _imageLoadStatus = $"Successfully loaded {imageName}";
                    // Don't dispose texture immediately - keep reference for rendering
                }
                else
                {
                    _imageLoadStatus = $"Failed to bind {imageName} to ImGui";
                }
            }
            catch (Exception ex)
            {
                _imageLoadStatus = $"Error binding {imageName}: {ex.Message}";
            }
        }
        
        /// <summary>
        /// Safe to call when nothing is loaded, because both releases are guarded by null or zero
        /// checks; the fields are still reset and the status becomes "Image cleared".
        /// </summary>
        private void ClearTestImage()
        {
            if (_testImageTexture != IntPtr.Zero)
            {
                // Remove from ImGui
                try
                {
                    // The handle is unbound before the pTexture is disposed, so the renderer no
                    // longer references the texture when it is released.
                    GameBase.Instance.Gui._renderer.UnbindTexture(_testImageTexture);
                }
                catch (Exception)
                {
                    // Ignore unbind errors
                }
                // Unbind errors are swallowed so that the handle is still zeroed and the texture
                // is still disposed.
                _testImageTexture = IntPtr.Zero;
            }
            
            // Dispose of the loaded texture
            if (_loadedImageTexture != null)
            {
                _loadedImageTexture.Dispose();
                _loadedImageTexture = null;
            }
            
            _imageSize = Vector2.Zero;
            // An empty path hides the Loaded and Size lines in the image window.
            _loadedImagePath = "";
            _imageLoadStatus = "Image cleared";
        }

        
        
    }
}
