/*
 * Builds a debug panel inside a scrollable area that finds .obj models and image textures under
 * the assets Models folder, lets the user pick one of each, and loads them into a 3D model
 * renderer. After construction, Run must be called once: it builds the controls, scans the disk,
 * fills both dropdowns and picks a texture that fits the first model. Checkboxes and sliders write
 * straight into the renderer's properties. Loading swaps in a fresh renderer and carries over the
 * debug flags, pose and scale. The host calls Update3D and Draw3D each frame, and the U key or a
 * button hides or shows the whole panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu;
using osu.Constants;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Helpers;
using osu.Input;
using osu.Input.Handlers;
using osu.GameModes.Play.Rulesets.GaldaRexWorld;

namespace osu.Tests
{
    internal sealed class ModelViewerTest : IDisposable
    {
        /// <summary>
        /// Scroll area passed in by the host. Its SpriteManager holds every sprite built here, and
        /// BuildUi gives it its content height.
        /// </summary>
        private readonly pScrollableArea area;
        private readonly SpriteManager sm;

        /// <summary>
        /// Both dropdowns show a path relative to ModelsRoot but store the full path as each
        /// option's value, which is what the selection handlers read back.
        /// </summary>
        private IDropdown objDropdown, texDropdown;
        private pScrollableSliderBar scaleSlider, rotXSlider, rotYSlider, rotZSlider, panXSlider, panYSlider;
        private pText rotXValueText, rotYValueText, rotZValueText, panXText, panYText, scaleValueText;

        private pCheckbox cbDisableCull, cbFrontFaceCW, cbWireframe, cbAxis, cbNoTexture, cbSpin;
        private pButton loadButton, resetPoseButton, openObjFolderBtn, openTexFolderBtn;

        /// <summary>
        /// Full paths of the current choices. They stay null while the Models folder has no
        /// matching files, and OpenFolder then falls back to ModelsRoot.
        /// </summary>
        private string selectedObj, selectedTex;

        /// <summary>
        /// Created when the field is initialised so that BuildUi can seed every checkbox and slider
        /// from the renderer's defaults. OnClickLoad replaces the whole object instead of reloading
        /// it in place.
        /// </summary>
        private IModelRenderer renderer = ModelRendererFactory.Create();

        private pButton toggleUiButton;
        /// <summary>
        /// Full paths found by ScanFiles, sorted by path ignoring case. texFiles mixes all image
        /// extensions in one list.
        /// </summary>
        private readonly List<string> objFiles = new List<string>();
        private readonly List<string> texFiles = new List<string>();

        /// <summary>
        /// Sprites that HideUI made unclickable. ShowUI re-enables only these, so sprites that were
        /// already unclickable before hiding stay that way.
        /// </summary>
        private readonly List<pSprite> clickablesHidden = new List<pSprite>();

        /// <summary>
        /// Starts true to match the freshly built panel. Only ToggleUi flips it, so it stays in
        /// step with HideUI and ShowUI.
        /// </summary>
        private bool uiVisible = true;
        /// <summary>
        /// Top-left of the control column. Every row is placed relative to this point, stepping
        /// down by lineDY.
        /// </summary>
        private readonly Vector2 basePos = new Vector2(40, 65);
        private float lineDY = 25;

        /// <summary>
        /// The key handler stays attached until Dispose, so every instance needs a matching
        /// Dispose.
        /// </summary>
        public ModelViewerTest(pScrollableArea rightSide)
        {
            area = rightSide;
            sm = area.SpriteManager;

            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;
        }

        /// <summary>
        /// The order matters. Dropdowns must exist before they are filled, the file lists must be
        /// scanned before filling, and the auto-pick needs both selectedObj and texFiles to be set.
        /// </summary>
        public void Run()
        {
            BuildUi();
            ScanFiles();
            PopulateDropdowns();
            AutoPickTextureForSelectedObj();
        }

        public void Update3D()
        {
            // Passes the frame's elapsed milliseconds as a float. The renderer uses this for
            // time-based work such as auto-spin.
            renderer.Update((float)GameBase.ElapsedMilliseconds);
        }

        public void Draw3D()
        {
            renderer.Draw();
        }

        /// <summary>
        /// The sliders are only created by Run, so Dispose expects Run to have been called first.
        /// The key handler is removed last.
        /// </summary>
        public void Dispose()
        {
            renderer.Dispose();
            rotXSlider.Dispose();
            rotYSlider.Dispose();
            rotZSlider.Dispose();
            scaleSlider.Dispose();
            panXSlider.Dispose();
            panYSlider.Dispose();
            KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
        }

        /// <summary>
        /// Built from the assets directory on every access. Scanning, relative labels and the
        /// folder fallback all use this same root.
        /// </summary>
        private static string ModelsRoot => Path.Combine(Constants.General.assetsDirectory, "Models");

        /// <summary>
        /// Stacks rows downward from basePos.Y (65). OBJ sits at 65, Texture at 90 and the buttons
        /// at 115, then a larger step puts the six checkboxes at 160–285. The sliders follow at
        /// 310–435 and Reset Pose at 460, which makes the content height 460 + 50 = 510.
        /// </summary>
        private void BuildUi()
        {
            // The two folder buttons sit on a fixed strip at y = 13, above the rows. Their x
            // positions are offset from basePos.X to 186 and 296.
            openObjFolderBtn = new pButton("Open Model Folder", new Vector2(basePos.X + 140 + 6, 13 + 0), new Vector2(60, 16), 0.99f, Color.Blue, OnClickOpenObjFolder);
            sm.Add(openObjFolderBtn.SpriteCollection);

            openTexFolderBtn = new pButton("Open Texture Folder", new Vector2(basePos.X + 250 + 6, 13 + 0), new Vector2(60, 16), 0.99f, Color.Blue, OnClickOpenTexFolder);
            sm.Add(openTexFolderBtn.SpriteCollection);

            var y = basePos.Y;

            // OBJ
            var lblObj = new pText("OBJ:", 16, new Vector2(basePos.X, y), Vector2.Zero, 1f, true, Color.White, true);
            sm.Add(lblObj);

            // The factory receives sm and handles its own sprites, so unlike the labels the
            // dropdown is not added with sm.Add here.
            objDropdown = DropdownFactory.Create(DropdownStyle.Stable, sm, "Choose .obj", new Vector2(basePos.X + 60, y + 1), 275, 0.99f, reverse: true);
            objDropdown.OnSelect += OnObjSelected;

            y += lineDY;

            // Texture
            var lblTex = new pText("Texture:", 16, new Vector2(basePos.X, y), Vector2.Zero, 1f, true, Color.White, true);
            sm.Add(lblTex);

            texDropdown = DropdownFactory.Create(DropdownStyle.Stable, sm, "Choose texture", new Vector2(basePos.X + 60, y + 1), 275, 0.99f, reverse: true);
            texDropdown.OnSelect += OnTexSelected;

            y += lineDY;

            // Load button
            loadButton = new pButton("Load Model", new Vector2(basePos.X, y), new Vector2(160, 36), 0.98f, Color.Green, OnClickLoad);
            sm.Add(loadButton.SpriteCollection);
            // The toggle button lives in the same sprite manager as everything else, so HideUI
            // also makes it unclickable. Once hidden, only the U key can bring the panel back.
            toggleUiButton = new pButton("Hide UI (U)", new Vector2(basePos.X + 180, y), new Vector2(160, 36), 0.98f, Color.Green, OnClickToggleUi);
            sm.Add(toggleUiButton.SpriteCollection);


            // The row step here is 45 instead of 25 because the buttons above are 36 pixels tall.
            y += lineDY + 20;

            // Toggles
            cbDisableCull = new pCheckbox(sm, "Disable Culling", new Vector2(basePos.X + 2, y), 0.98f, renderer.DebugDisableCulling);
            cbDisableCull.OnCheckChanged += (s, v) => { renderer.DebugDisableCulling = v; };
            y += lineDY;

            cbFrontFaceCW = new pCheckbox(sm, "Front Face = CW", new Vector2(basePos.X + 2, y), 0.98f, renderer.DebugFrontFaceCW);
            cbFrontFaceCW.OnCheckChanged += (s, v) => { renderer.DebugFrontFaceCW = v; };
            y += lineDY;

            cbWireframe = new pCheckbox(sm, "Wireframe", new Vector2(basePos.X + 2, y), 0.98f, renderer.DebugWireframe);
            cbWireframe.OnCheckChanged += (s, v) => { renderer.DebugWireframe = v; };
            y += lineDY;

            cbAxis = new pCheckbox(sm, "Draw Axis Gizmo", new Vector2(basePos.X + 2, y), 0.98f, renderer.DebugDrawAxis);
            cbAxis.OnCheckChanged += (s, v) => { renderer.DebugDrawAxis = v; };
            y += lineDY;

            cbNoTexture = new pCheckbox(sm, "Force No Texture", new Vector2(basePos.X + 2, y), 0.98f, renderer.DebugForceNoTexture);
            cbNoTexture.OnCheckChanged += (s, v) => { renderer.DebugForceNoTexture = v; };
            y += lineDY;

            cbSpin = new pCheckbox(sm, "Auto Spin", new Vector2(basePos.X + 2, y), 0.98f, renderer.AutoSpinEnabled);
            cbSpin.OnCheckChanged += (s, v) => { renderer.AutoSpinEnabled = v; };
            y += lineDY;

            // Scale
            var lblScale = new pText("Scale:", 16, new Vector2(basePos.X, y), Vector2.Zero, 0.98f, true, Color.White, true);
            sm.Add(lblScale);

            // Starts at "1.00x" no matter what the renderer's initial scale is. It only follows
            // the slider once ValueChanged fires.
            scaleValueText = new pText("1.00x", 16, new Vector2(basePos.X + 320, y), Vector2.Zero, 0.98f, true, Color.White, true);
            sm.Add(scaleValueText);


            // The scale slider runs from 0.01 to 10. It shares the area's sprite manager and
            // scroll area with the rest of the panel.
            scaleSlider = new pScrollableSliderBar(
                area.SpriteManager,
                0.01,           // min
                10.00,          // max
                renderer.UserScaleMultiplier,
                new Vector2(basePos.X + 70, y + 8),
                240,
                area
            );
            // Reads slider.current rather than the event arguments. Setting TextChanged and
            // realigning makes the label redraw, so a value of 2.5 shows as "2.50x".
            scaleSlider.ValueChanged += (sender, e) =>
            {
                double val = scaleSlider.current;
                renderer.UserScaleMultiplier = (float)val;
                scaleValueText.Text = val.ToString("0.00") + "x";
                scaleValueText.TextChanged = true;
                scaleValueText.UpdateTextureAlignment();
            };

            y += lineDY;

            // Rot X
            var lblRotX = new pText("Rotate X:", 16, new Vector2(basePos.X, y), Vector2.Zero, 0.98f, true, Color.White, true);
            sm.Add(lblRotX);

            // Rotation labels use the "0" format, which rounds to whole degrees. A value of -45.6
            // shows as "-46°".
            rotXValueText = new pText(renderer.UserRotationXDeg.ToString("0") + "°", 16, new Vector2(basePos.X + 320, y), Vector2.Zero, 0.98f, true, Color.White, true);
            sm.Add(rotXValueText);

            // Rotation sliders span -180 to 180 degrees on each axis. The X, Y and Z blocks below
            // follow the same pattern.
            rotXSlider = new pScrollableSliderBar(
                area.SpriteManager,
                -180,
                180,
                renderer.UserRotationXDeg,
                new Vector2(basePos.X + 70, y + 8),
                240,
                area
            );
            // Pushes the slider's value into the renderer's X rotation in degrees and rewrites the
            // label beside it.
            rotXSlider.ValueChanged += (sender, e) =>
            {
                double val = rotXSlider.current;
                renderer.UserRotationXDeg = (float)val;
                rotXValueText.Text = val.ToString("0") + "°";
                rotXValueText.TextChanged = true;
                rotXValueText.UpdateTextureAlignment();
            };

            y += lineDY;

            // Rot Y
            var lblRotY = new pText("Rotate Y:", 16, new Vector2(basePos.X, y), Vector2.Zero, 0.98f, true, Color.White, true);
            sm.Add(lblRotY);

            rotYValueText = new pText(renderer.UserRotationYDeg.ToString("0") + "°", 16, new Vector2(basePos.X + 320, y), Vector2.Zero, 0.98f, true, Color.White, true);
            sm.Add(rotYValueText);

            rotYSlider = new pScrollableSliderBar(
                area.SpriteManager,
                -180,
                180,
                renderer.UserRotationYDeg,
                new Vector2(basePos.X + 70, y + 8),
                240,
                area
            );
            rotYSlider.ValueChanged += (sender, e) =>
            {
                double val = rotYSlider.current;
                renderer.UserRotationYDeg = (float)val;
                rotYValueText.Text = val.ToString("0") + "°";
                rotYValueText.TextChanged = true;
                rotYValueText.UpdateTextureAlignment();
            };

            y += lineDY;

            // Rot Z
            var lblRotZ = new pText("Rotate Z:", 16, new Vector2(basePos.X, y), Vector2.Zero, 0.98f, true, Color.White, true);
            sm.Add(lblRotZ);

            rotZValueText = new pText(renderer.UserRotationZDeg.ToString("0") + "°", 16, new Vector2(basePos.X + 320, y), Vector2.Zero, 0.98f, true, Color.White, true);
            sm.Add(rotZValueText);

            rotZSlider = new pScrollableSliderBar(
                area.SpriteManager,
                -180,
                180,
                renderer.UserRotationZDeg,
                new Vector2(basePos.X + 70, y + 8),
                240,
                area
            );
            rotZSlider.ValueChanged += (sender, e) =>
            {
                double val = rotZSlider.current;
                renderer.UserRotationZDeg = (float)val;
                rotZValueText.Text = val.ToString("0") + "°";
                rotZValueText.TextChanged = true;
                rotZValueText.UpdateTextureAlignment();
            };

            y += lineDY;

            // Panning X / Y
            var lblPanX = new pText("Pan X:", 16, new Vector2(basePos.X, y), Vector2.Zero, 0.98f, true, Color.White, true);
            sm.Add(lblPanX);

            // Pan labels start at "0.00" rather than the renderer's initial offset. They only
            // follow the slider from its first ValueChanged.
            panXText = new pText("0.00", 16, new Vector2(basePos.X + 320, y), Vector2.Zero, 0.98f, true, Color.White, true);
            sm.Add(panXText);

            // Pan X slider
            panXSlider = new pScrollableSliderBar(
                area.SpriteManager,
                -5,              // min
                5,               // max
                renderer.UserOffsetX,   // current
                new Vector2(basePos.X + 70, y + 8),   // position
                240,             // width
                area
            );

            // Pan offsets range from -5 to 5 and are shown with two decimals. For example, 1.234
            // shows as "1.23".
            panXSlider.ValueChanged += (sender, e) =>
            {
                double val = panXSlider.current;
                renderer.UserOffsetX = (float)val;
                panXText.Text = val.ToString("0.00");
                panXText.TextChanged = true;
                panXText.UpdateTextureAlignment();
            };

            y += lineDY;

            var lblPanY = new pText("Pan Y:", 16, new Vector2(basePos.X, y), Vector2.Zero, 0.98f, true, Color.White, true);
            sm.Add(lblPanY);

            panYText = new pText("0.00", 16, new Vector2(basePos.X + 320, y), Vector2.Zero, 0.98f, true, Color.White, true);
            sm.Add(panYText);

            panYSlider = new pScrollableSliderBar(
                area.SpriteManager,
                -5,
                5,
                renderer.UserOffsetY,
                new Vector2(basePos.X + 70, y + 8),
                240,
                area
            );

            panYSlider.ValueChanged += (sender, e) =>
            {
                double val = panYSlider.current;
                renderer.UserOffsetY = (float)val;
                panYText.Text = val.ToString("0.00");
                panYText.TextChanged = true;
                panYText.UpdateTextureAlignment();
            };

            y += lineDY;

            // Reset pose
            resetPoseButton = new pButton("Reset Pose", new Vector2(basePos.X, y), new Vector2(140, 32), 0.98f, Color.Green, OnClickResetPose);
            sm.Add(resetPoseButton.SpriteCollection);             

            // Tell the scroll area how tall our content is.
            area.SetContentDimensions(new Vector2(472, y + 50));
        }

        /// <summary>
        /// Opens the folder holding the given file if that folder exists, and otherwise opens
        /// ModelsRoot, creating it when missing. For example, ".../Models/ship/ship.obj" opens
        /// ".../Models/ship". It first tries GameBase.ProcessStart on the directory, then
        /// explorer.exe with the directory as its argument. Any exception is swallowed, so a
        /// failure does nothing.
        /// </summary>
        private void OpenFolder(string pathOrFallback)
        {
            try
            {
                string dir = ModelsRoot;

                if (!string.IsNullOrEmpty(pathOrFallback))
                {
                    try
                    {
                        // Path.GetDirectoryName can throw on a malformed path. The inner catch
                        // keeps dir on ModelsRoot in that case.
                        var parent = Path.GetDirectoryName(pathOrFallback);
                        if (!string.IsNullOrEmpty(parent) && Directory.Exists(parent))
                            dir = parent;
                    }
                    catch { }
                }

                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                try
                {
                    GameBase.ProcessStart(dir);
                }
                catch
                {
                    GameBase.ProcessStart("explorer.exe", dir);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Each button opens the folder of its current selection. A null selection falls through to
        /// ModelsRoot.
        /// </summary>
        private void OnClickOpenObjFolder(object sender, EventArgs e) => OpenFolder(selectedObj);
        private void OnClickOpenTexFolder(object sender, EventArgs e) => OpenFolder(selectedTex);


        /// <summary>
        /// The renderer resets its own pose. Only scale and the three rotations are pushed back
        /// into the sliders, and their labels are rewritten directly rather than through
        /// ValueChanged. The pan sliders and labels are left as they are.
        /// </summary>
        private void OnClickResetPose(object sender, EventArgs e)
        {
            renderer.ResetPose();

            if (scaleSlider != null) scaleSlider.SetValue(1.0, false);
            if (rotXSlider != null) rotXSlider.SetValue(0.0, false);
            if (rotYSlider != null) rotYSlider.SetValue(0.0, false);
            if (rotZSlider != null) rotZSlider.SetValue(0.0, false);

            scaleValueText.Text = "1.00x"; scaleValueText.TextChanged = true; scaleValueText.UpdateTextureAlignment();
            rotXValueText.Text = "0°"; rotXValueText.TextChanged = true; rotXValueText.UpdateTextureAlignment();
            rotYValueText.Text = "0°"; rotYValueText.TextChanged = true; rotYValueText.UpdateTextureAlignment();
            rotZValueText.Text = "0°"; rotZValueText.TextChanged = true; rotZValueText.UpdateTextureAlignment();
        }

        private void OnClickToggleUi(object sender, EventArgs e)
        {
            ToggleUi();
        }

        /// <summary>
        /// Flips the flag first, then applies it. The button and the U key both come through here,
        /// so they cannot get out of step.
        /// </summary>
        private void ToggleUi()
        {
            uiVisible = !uiVisible;

            if (uiVisible)
            {
                ShowUI();
            }
            else
            {
                HideUI();
            }
        }

        private void HideUI()
        {
            // Hide everything visually
            area.SpriteManager.Alpha = 0f;

            // Cleared before collecting, so the list holds only the sprites from this hide.
            clickablesHidden.Clear();

            var sprites = area.SpriteManager.SpriteList;
            for (int i = 0; i < sprites.Count; i++)
            {
                pSprite sprite = sprites[i];

                if (sprite.IsClickable)
                {
                    clickablesHidden.Add(sprite);
                    sprite.IsClickable = false;
                }
            }
        }

        /// <summary>
        /// Restores full opacity and re-enables exactly the sprites that HideUI disabled, then
        /// forgets them.
        /// </summary>
        private void ShowUI()
        {
            area.SpriteManager.Alpha = 1f;

            for (int i = 0; i < clickablesHidden.Count; i++)
            {
                clickablesHidden[i].IsClickable = true;
            }

            clickablesHidden.Clear();
        }

        /// <summary>
        /// Searches ModelsRoot and all its subfolders. If the folder is missing, both lists stay
        /// empty, the dropdowns stay empty, and the auto-pick returns early.
        /// </summary>
        private void ScanFiles()
        {
            objFiles.Clear();
            texFiles.Clear();

            if (!Directory.Exists(ModelsRoot))
                return;


            // Recurse .obj
            string[] objs = Directory.GetFiles(ModelsRoot, "*.obj", SearchOption.AllDirectories);

            // Recurse textures
            string[] pngs = Directory.GetFiles(ModelsRoot, "*.png", SearchOption.AllDirectories);
            string[] jpgs = Directory.GetFiles(ModelsRoot, "*.jpg", SearchOption.AllDirectories);
            string[] jpegs = Directory.GetFiles(ModelsRoot, "*.jpeg", SearchOption.AllDirectories);
            string[] bmps = Directory.GetFiles(ModelsRoot, "*.bmp", SearchOption.AllDirectories);

            AppendRange(objFiles, objs);
            AppendRange(texFiles, pngs);
            AppendRange(texFiles, jpgs);
            AppendRange(texFiles, jpegs);
            AppendRange(texFiles, bmps);

            // Sorting ignores case and mixes all extensions, so "a/b.png" comes before "a/c.jpg".
            // The auto-pick fallbacks depend on this order.
            objFiles.Sort(StringComparer.OrdinalIgnoreCase);
            texFiles.Sort(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Skips a null array and otherwise appends the items in order.
        /// </summary>
        private static void AppendRange(List<string> list, string[] items)
        {
            if (items == null) return;
            for (int i = 0; i < items.Length; i++)
                list.Add(items[i]);
        }

        /// <summary>
        /// Turns a full path into a label. If the path starts with ModelsRoot (ignoring case), the
        /// root and any leading separators are removed, so root + "\ship\hull.obj" becomes
        /// "ship/hull.obj". Paths outside the root keep their full text, and backslashes become
        /// forward slashes in both cases. On any exception the input is returned unchanged.
        /// </summary>
        private static string MakePrettyRelative(string full)
        {
            try
            {
                string root = ModelsRoot;
                if (full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                {
                    string rel = full.Substring(root.Length).TrimStart('\\', '/');
                    return rel.Replace('\\', '/');
                }
                return full.Replace('\\', '/');
            }
            catch
            {
                return full;
            }
        }

        /// <summary>
        /// Clears and refills both dropdowns from the scanned lists. The first entry of each list
        /// becomes the initial selection, and Run then lets the auto-pick replace the texture
        /// choice.
        /// </summary>
        private void PopulateDropdowns()
        {
            objDropdown.RemoveAllOptions();
            texDropdown.RemoveAllOptions();

            for (int i = 0; i < objFiles.Count; i++)
            {
                var path = objFiles[i];
                objDropdown.AddOption(MakePrettyRelative(path), path);
            }

            for (int i = 0; i < texFiles.Count; i++)
            {
                var path = texFiles[i];
                texDropdown.AddOption(MakePrettyRelative(path), path);
            }

            if (objFiles.Count > 0)
            {
                selectedObj = objFiles[0];
                objDropdown.SetSelected(selectedObj, true);
            }
            if (texFiles.Count > 0)
            {
                selectedTex = texFiles[0];
                texDropdown.SetSelected(selectedTex, true);
            }
        }

        /// <summary>
        /// Ignores selections whose value is not a string. Choosing a new model re-runs the
        /// auto-pick, which overwrites any texture the user picked by hand earlier.
        /// </summary>
        private void OnObjSelected(object sender, EventArgs e)
        {
            var obj = objDropdown.SelectedObject;
            if (obj is string)
            {
                selectedObj = (string)obj;
                AutoPickTextureForSelectedObj();
            }
        }

        private void OnTexSelected(object sender, EventArgs e)
        {
            var tex = texDropdown.SelectedObject;
            if (tex is string)
                selectedTex = (string)tex;
        }

        /// <summary>
        /// Compares the parent folders of two paths, ignoring case and after normalising
        /// separators. For example, "M/a/x.png" and "M\a\x.obj" both reduce to "M\a" and match.
        /// </summary>
        private static bool SameDirectory(string a, string b)
        {
            string da = NormalizeDir(Path.GetDirectoryName(a));
            string db = NormalizeDir(Path.GetDirectoryName(b));
            return string.Equals(da, db, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Turns a null or empty directory into an empty string, trims trailing separators and
        /// converts forward slashes to backslashes. Two files with no directory part therefore
        /// compare as the same folder.
        /// </summary>
        private static string NormalizeDir(string d)
        {
            if (string.IsNullOrEmpty(d)) return string.Empty;
            d = d.TrimEnd('\\', '/');
            return d.Replace('/', '\\');
        }

        /// <summary>
        /// Picks a texture in three passes over the sorted list, taking the first hit each time. It
        /// first looks in the model's folder for a texture whose name contains the model's name,
        /// then for any texture in that folder, then takes the first texture overall. For
        /// "ship/ship.obj" next to "hull.png" and "ship_diffuse.png", the first pass picks
        /// ship_diffuse.png.
        /// </summary>
        private void AutoPickTextureForSelectedObj()
        {
            if (string.IsNullOrEmpty(selectedObj) || texFiles.Count == 0)
                return;

            string objName = Path.GetFileNameWithoutExtension(selectedObj);

            // Prefer contains objName in same dir
            string chosen = null;
            for (int i = 0; i < texFiles.Count; i++)
            {
                string t = texFiles[i];
                if (!SameDirectory(t, selectedObj))
                    continue;

                string tn = Path.GetFileNameWithoutExtension(t);
                // The comparison ignores case. An empty model name makes IndexOf return 0, so then
                // any texture in the same folder matches on the first pass.
                if (tn != null && tn.IndexOf(objName, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    chosen = t;
                    break;
                }
            }

            // Fallback: any texture in same dir
            if (chosen == null)
            {
                for (int i = 0; i < texFiles.Count; i++)
                {
                    string t = texFiles[i];
                    if (SameDirectory(t, selectedObj))
                    {
                        chosen = t;
                        break;
                    }
                }
            }

            // Fallback: any texture
            if (chosen == null)
            {
                chosen = texFiles[0];
            }

            // Updates both the stored path and the dropdown, so the texture shown always matches
            // what Load will use.
            selectedTex = chosen;
            texDropdown.SetSelected(selectedTex, true);
        }

        /// <summary>
        /// Builds a new renderer and loads into it before touching the old one. If Load throws, the
        /// new renderer is disposed and the error reaches the outer catch, leaving the old renderer
        /// and UI unchanged. Only after a successful load is the old renderer disposed and
        /// replaced.
        /// </summary>
        private void OnClickLoad(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(selectedObj))
                    return;

                // Preserve UI state from the previous renderer (if any)
                bool savedDisableCull = renderer != null && renderer.DebugDisableCulling;
                bool savedFrontFaceCW = renderer != null && renderer.DebugFrontFaceCW;
                bool savedWireframe = renderer != null && renderer.DebugWireframe;
                bool savedAxis = renderer != null && renderer.DebugDrawAxis;
                bool savedForceNoTex = renderer != null && renderer.DebugForceNoTexture;
                bool savedDrawTriFallback = renderer != null && renderer.DebugDrawTriFallback;
                bool savedAutoSpin = renderer != null && renderer.AutoSpinEnabled;

                float savedRotX = renderer != null ? renderer.UserRotationXDeg : 0f;
                float savedRotY = renderer != null ? renderer.UserRotationYDeg : 0f;
                float savedRotZ = renderer != null ? renderer.UserRotationZDeg : 0f;

                float savedOffsetX = renderer != null ? renderer.UserOffsetX : 0f;
                float savedOffsetY = renderer != null ? renderer.UserOffsetY : 0f;

                double savedScalingMul = renderer != null ? renderer.UserScaleMultiplier : 1.0;

                // Recreate
                if (renderer != null)
                {
                    try { savedScalingMul = renderer.UserScaleMultiplier; } catch { }
                }

                var replacement = ModelRendererFactory.Create();

                // write back new values
                replacement.DebugDisableCulling = savedDisableCull;
                replacement.DebugFrontFaceCW = savedFrontFaceCW;
                replacement.DebugWireframe = savedWireframe;
                replacement.DebugDrawAxis = savedAxis;
                replacement.DebugForceNoTexture = savedForceNoTex;
                replacement.DebugDrawTriFallback = savedDrawTriFallback;
                replacement.AutoSpinEnabled = savedAutoSpin;

                // With "Force No Texture" on, a null texture path is passed, so the selected
                // texture is not loaded at all.
                string texForLoad = savedForceNoTex ? null : selectedTex;
                try { replacement.Load(selectedObj, texForLoad); }
                catch { replacement.Dispose(); throw; }

                // Wire
                if (renderer != null)
                {
                    try { renderer.Dispose(); } catch { }
                }
                renderer = replacement;

                // Scale, rotations and offsets are applied after Load, to the object that has just
                // become the active renderer.
                renderer.UserScaleMultiplier = (float)savedScalingMul;

                // Retain rotations
                renderer.UserRotationXDeg = savedRotX;
                renderer.UserRotationYDeg = savedRotY;
                renderer.UserRotationZDeg = savedRotZ;

                // Retain offsets
                replacement.UserOffsetX = savedOffsetX;
                replacement.UserOffsetY = savedOffsetY;

                // Restore UI sliders to match the new renderer.
                if (scaleSlider != null)
                    scaleSlider.SetValue(savedScalingMul, false);

                if (rotXSlider != null)
                    rotXSlider.SetValue(savedRotX, false);

                if (rotYSlider != null)
                    rotYSlider.SetValue(savedRotY, false);

                if (rotZSlider != null)
                    rotZSlider.SetValue(savedRotZ, false);

                if (panXSlider != null)
                    panXSlider.SetValue(savedOffsetX, false);

                if (panYSlider != null)
                    panYSlider.SetValue(savedOffsetY, false);

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns true only for U, after toggling the panel. Every other key returns false.
        /// </summary>
        private bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            if (k == Keys.U)
            {
                ToggleUi();
                return true;
            }
            return false;
        }

    }
}
