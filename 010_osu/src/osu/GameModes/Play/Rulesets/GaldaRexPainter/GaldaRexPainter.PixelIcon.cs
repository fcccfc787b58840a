/*
 * Moves painter canvas pixels between the in-memory per-layer Color arrays and several external
 * forms: a binary v3 container with one deflated payload per layer, C# source text in a v1 and a
 * v2 layout, one PNG per layer, and bitmap resources. An import is gated by ConfirmOrImport, which
 * asks before replacing a canvas that holds any visible pixel. The matching DoImport method then
 * rebuilds the UI when gridN differs from the loaded width, overwrites the layers and clears
 * overlayOpen. Exports read layerColors, gridN and activeLayer. ColorToUint and UintToColor define
 * the ARGB packing that these formats share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MTIPC;
using osu.Audio;
using osu.Configuration;
using osu.Input;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using mellerio;
using osu_common;
using osu_common.Bancho.Objects;
using osu_common.Helpers;
using osu_common.Updater;
using osu.Online.Social;
using osu.Graphics.UserInterface;
using System.Globalization;
using osu.Graphics.Notifications;
using osu.Helpers;
using osu.Graphics;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.GameModes.Play.Rulesets.GaldaRexPainter
{
    partial class GaldaRexPainter : DrawableGameComponent
    {
        /// <summary>
        /// Runs importAction immediately when every layer is fully transparent, since nothing would
        /// be lost. Otherwise it defers importAction to the dialog's Load option. overlayOpen stays
        /// true until the dialog closes, whichever option is picked.
        /// </summary>
        private void ConfirmOrImport(Action importAction)
        {
            if (!HasAnyNonTransparentPixel())
            {
                importAction();
                return;
            }

            overlayOpen = true;
            // The two boolean arguments are passed through to pDialog unchanged.
            pDialog d = new pDialog("Load Pixel Icon?\nThis will clear the current canvas and load the file.", true, false);
            d.AddOption("Load", Color.YellowGreen, (_, __) => {
                importAction();
            }, true);
            d.AddOption("Cancel", Color.Red, null);
            // Closed resets the flag for both Load and Cancel. The DoImport methods also clear
            // overlayOpen themselves after applying pixels.
            d.Closed += (_, __) => {
                overlayOpen = false;
            };
            GameBase.ShowDialog(d);
        }
        /// <summary>
        /// Looks for an assignment such as "_Version = 2;" anywhere in the text, ignoring case and
        /// whitespace around '='. For example, text produced by GeneratePixelIconCsV2 yields 2.
        /// </summary>
        static int ParsePixelIconVersionOrDefault(string text)
        {
            var m = System.Text.RegularExpressions.Regex.Match(
                text,
                @"_Version\s*=\s*(\d+)\s*;",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase
            );

            if (!m.Success)
            {
                // No explicit version inside the file: backwards-compatible v1 format.
                return 1;
            }

            // The group matched only decimal digits, so parsing fails only if the number exceeds
            // the int range.
            return int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Applies an already parsed v2 text icon. When gridN differs from w, it first stores the
        /// new size in config and rebuilds the UI, so the pixel apply works against a grid of the
        /// loaded size. Only the width is compared.
        /// </summary>
        void DoImportPixelIconTextV2(
		    PainterCanvasSize newSize,
		    int w,
		    int h,
		    int activeLayerLoaded,
		    int[] layerFormats,
		    uint[][] layerData)
		{
		    if (gridN != w)
		    {
		        ConfigManager.sPainterCanvasSize = newSize;
		        BuildUI(newSize);
		    }

		    ApplyLoadedPixelsV2(w, h, activeLayerLoaded, layerFormats, layerData);
		    overlayOpen = false;
		    NotificationManager.ShowMessage($"Loaded {w}x{h} Pixel Icon v2.");
		}
        
        /// <summary>
        /// The v1 counterpart of DoImportPixelIconTextV2: it takes a single flat pixel array
        /// instead of per-layer data and format codes, and follows the same resize-then-apply
        /// order.
        /// </summary>
        void DoImportPixelIconText(PainterCanvasSize newSize, int w, int h, uint[] data)
        {
            if (gridN != w)
            {
                ConfigManager.sPainterCanvasSize = newSize;
                BuildUI(newSize);
            }

            ApplyLoadedPixels(data, w, h);
            overlayOpen = false;
            NotificationManager.ShowMessage($"Loaded {w}x{h} Pixel Icon.");
        }

        /// <summary>
        /// Does nothing while the showcase is open. Otherwise it writes every layer of the current
        /// gridN×gridN canvas to a timestamped .mrlbpi file under Exports/ladybug-painter. Any IO
        /// or encoding exception becomes a short notification rather than propagating.
        /// </summary>
        void ExportPixelIconV3()
        {
            if (showcaseOpen)
                return;

            try
            {
                string folder = Path.Combine("Exports", "ladybug-painter");
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                string username = ConfigManager.sUsername;
                if (string.IsNullOrEmpty(username))
                    username = "Guest";

                // Produces a name such as "Guest_painting_32x32_" followed by the local time in
                // yyyyMMdd_HHmmss form. Two exports within the same second get the same name, and
                // the later write replaces the earlier file.
                string exportName = string.Format("{0}_painting_{1}x{2}_{3:yyyyMMdd_HHmmss}",
                    username, gridN, gridN, DateTime.Now);

                string fullPath = Path.Combine(folder, exportName + ".mrlbpi");

                // Width and height are both gridN because the canvas is square.
                byte[] pi = BuildV3Bytes(gridN, gridN, activeLayer, layerColors);
                File.WriteAllBytes(fullPath, pi);

                NotificationManager.ShowMessageMassive(
                    "Exported Mr. Ladybug Pixel Icon v3 (.MRLBPI) to:\n" + fullPath,
                    2000, NotificationManager.NotificationType.Info);
            }
            catch (Exception ex)
            {
                NotificationManager.ShowMessage("PixelIcon v3 export failed: " + ex.Message);
            }
        }

        #region v3 container serialization

        // v3 container:
        //   magic | version=3 | width:u16 | height:u16 | layerCount:u8 | activeLayer:u8 | reserved:u8
        //   per layer: encoding:u8 (0=empty,1=palette,2=sparse,3=dense) | length:i32 | <deflate block>
        // Layers with zero non-transparent pixels are stored as a bare encoding 0 byte.
        private static byte[] BuildV3Bytes(int w, int h, int activeLayer, Color[][] layerColors)
        {
            // w and h are narrowed to ushort, and the layer count and active layer to byte, so
            // callers must keep them within those ranges to round-trip. The header field order
            // here must match the reads in TryParsePixelIconV3 exactly.
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(V3Magic);
                bw.Write(V3Version);                    // version
                bw.Write((ushort)w);
                bw.Write((ushort)h);
                bw.Write((byte)layerColors.Length);
                bw.Write((byte)activeLayer);
                bw.Write((byte)0);                      // reserved
                foreach (Color[] lay in layerColors)
                    WriteV3Layer(bw, lay);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Chooses an encoding from two counts. Palette is used whenever there are at most 255
        /// distinct visible colors, because index 0 is reserved for transparent. Otherwise sparse
        /// is used when fewer than half the pixels are visible, else dense. Example for 1024 pixels
        /// with 300 colors: 400 visible pixels gives 400 &lt; 512, so sparse; 600 visible gives
        /// dense.
        /// </summary>
        private static void WriteV3Layer(BinaryWriter bw, Color[] pixels)
        {
            int nonTransparent = 0;
            // The values are placeholders at this point. BuildPalettePayload later overwrites each
            // one with its palette index.
            Dictionary<uint, byte> colorSet = new Dictionary<uint, byte>();
            foreach (Color c in pixels)
            {
                // Transparent pixels are counted neither as visible nor as colors, whatever their
                // RGB channels hold.
                if (c.A == 0) continue;
                nonTransparent++;
                uint key = ColorToUint(c);
                if (!colorSet.ContainsKey(key))
                    colorSet[key] = 0;
            }

            if (nonTransparent == 0)
            {
                bw.Write(V3FmtEmpty);                   // empty-layer skip
                return;
            }

            byte encoding;
            byte[] raw;
            if (colorSet.Count <= 255)
            {
                encoding = V3FmtPalette;                 // palette
                raw = BuildPalettePayload(pixels, colorSet);
            }
            else if (nonTransparent < pixels.Length >> 1)
            {
                encoding = V3FmtSparse;                  // sparse
                raw = BuildSparsePayload(pixels);
            }
            else
            {
                encoding = V3FmtDense;                   // dense
                raw = BuildDensePayload(pixels);
            }

            byte[] deflated = V3Deflate(raw);
            bw.Write(encoding);
            // The compressed length is written as a 4-byte int before the block. This lets the
            // reader slice exactly one layer's bytes before inflating it.
            bw.Write(deflated.Length);
            bw.Write(deflated);
        }

        // Palette encoding: paletteCount:u8 | palette:argb8888[paletteCount] | indices:u8[w*h]
        // Index 0 = transparent.
        private static byte[] BuildPalettePayload(Color[] pixels, Dictionary<uint, byte> colorSet)
        {
            byte next = 1;
            List<uint> palette = new List<uint>(colorSet.Count);
            // The keys are copied out first because assigning dictionary values while enumerating
            // Keys would invalidate the enumerator.
            uint[] keys = new uint[colorSet.Count];
            colorSet.Keys.CopyTo(keys, 0);
            foreach (uint key in keys)
            {
                colorSet[key] = next++;
                palette.Add(key);
            }

            using (MemoryStream ms = new MemoryStream(1 + palette.Count * 4 + pixels.Length))
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write((byte)palette.Count);
                foreach (uint key in palette)
                    bw.Write(key);                       // palette color, ARGB 8888
                foreach (Color c in pixels)
                    bw.Write(c.A == 0 ? (byte)0 : colorSet[ColorToUint(c)]);
                return ms.ToArray();
            }
        }

        // Sparse encoding: one index:u32 | color:u32 record per non-transparent pixel.
        // Transparent pixels contribute no record.
        private static byte[] BuildSparsePayload(Color[] pixels)
        {
            using (MemoryStream ms = new MemoryStream(pixels.Length * 8))
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                for (int i = 0; i < pixels.Length; i++)
                {
                    if (pixels[i].A == 0) continue;
                    bw.Write((uint)i);
                    bw.Write(ColorToUint(pixels[i]));
                }
                return ms.ToArray();
            }
        }

        // Dense fallback: exactly w*h 32-bit ARGB pixels.
        private static byte[] BuildDensePayload(Color[] pixels)
        {
            using (MemoryStream ms = new MemoryStream(pixels.Length * 4))
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                foreach (Color c in pixels)
                    bw.Write(ColorToUint(c));
                return ms.ToArray();
            }
        }

        /// <summary>
        /// ToArray is called only after the DeflateStream is disposed, because disposal flushes the
        /// final compressed block. MemoryStream still allows ToArray once closed.
        /// </summary>
        private static byte[] V3Deflate(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (DeflateStream def = new DeflateStream(output, CompressionMode.Compress))
                    def.Write(data, 0, data.Length);
                return output.ToArray();
            }
        }

        /// <summary>
        /// Reads the inflated data in 64 KB chunks until Read returns 0, so the output size need
        /// not be known in advance.
        /// </summary>
        private static byte[] V3Inflate(byte[] compressed)
        {
            using (MemoryStream input = new MemoryStream(compressed))
            using (DeflateStream inf = new DeflateStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                byte[] buf = new byte[65536];
                int read;
                while ((read = inf.Read(buf, 0, buf.Length)) > 0)
                    output.Write(buf, 0, read);
                return output.ToArray();
            }
        }

        /// <summary>
        /// Checks only the magic prefix. The version byte and the rest of the file are validated
        /// later by TryParsePixelIconV3.
        /// </summary>
        private static bool IsV3Binary(byte[] fileBytes)
        {
            if (fileBytes.Length < V3Magic.Length) return false;
            for (int i = 0; i < V3Magic.Length; i++)
                if (fileBytes[i] != V3Magic[i]) return false;
            return true;
        }

        /// <summary>
        /// Parses a v3 container into flat per-layer Color arrays. Returns false (never throws) on
        /// any truncated / invalid field, including a valid magic with an unsupported version.
        /// </summary>
        private static bool TryParsePixelIconV3(byte[] fileBytes, out int w, out int h, out int activeLayer, out int fileLayerCount, out Color[][] layers)
        {
            // The out values are preset so every early false return leaves defined values. Only
            // the catch path resets them again after partial parsing.
            w = 0; h = 0; activeLayer = 0; fileLayerCount = 0;
            layers = null;
            try
            {
                using (MemoryStream ms = new MemoryStream(fileBytes))
                using (BinaryReader br = new BinaryReader(ms))
                {
                    // On a short file ReadBytes returns fewer bytes, and the index below throws;
                    // the catch turns that into false.
                    byte[] magic = br.ReadBytes(V3Magic.Length);
                    for (int i = 0; i < V3Magic.Length; i++)
                        if (magic[i] != V3Magic[i]) return false;
                    if (br.ReadByte() != V3Version) return false;   // version
                    w = br.ReadUInt16();
                    h = br.ReadUInt16();
                    fileLayerCount = br.ReadByte();
                    activeLayer = br.ReadByte();
                    br.ReadByte();                              // reserved
                    // A zero width, height or layer count is rejected. The fileLayerCount may
                    // differ from the painter's own layer count; ApplyLoadedLayerColors reconciles
                    // the two.
                    if (w <= 0 || h <= 0 || fileLayerCount <= 0) return false;

                    int lim = w * h;
                    layers = new Color[fileLayerCount][];
                    for (int li = 0; li < fileLayerCount; li++)
                    {
                        byte enc = br.ReadByte();
                        if (enc == V3FmtEmpty)
                        {
                            layers[li] = new Color[lim];    // empty layer: all transparent
                            continue;
                        }
                        // A negative or oversized length makes ReadBytes throw or return short
                        // data, and either case ends in the catch or in an inflate failure.
                        int len = br.ReadInt32();
                        byte[] dec = V3Inflate(br.ReadBytes(len));
                        Color[] arr = new Color[lim];       // zero-init == transparent
                        using (MemoryStream rms = new MemoryStream(dec))
                        using (BinaryReader rd = new BinaryReader(rms))
                        {
                            switch (enc)
                            {
                                case V3FmtPalette:     // palette
                                    {
                                        int pc = rd.ReadByte();
                                        uint[] pal = new uint[pc];
                                        for (int q = 0; q < pc; q++) pal[q] = rd.ReadUInt32();
                                        // Reads exactly w*h indices, so a truncated payload throws
                                        // and fails the whole parse. An index above the palette
                                        // count also throws through pal[ix - 1].
                                        for (int r = 0; r < lim; r++)
                                        {
                                            byte ix = rd.ReadByte();
                                            arr[r] = ix == 0 ? new Color(0, 0, 0, 0) : UintToColor(pal[ix - 1]);
                                        }
                                        break;
                                    }
                                case V3FmtSparse:     // sparse
                                    // Consumes only whole 8-byte records, so a trailing partial
                                    // record is ignored. Indices at or beyond w*h are skipped
                                    // rather than failing.
                                    while (rms.Position + 8 <= rms.Length)
                                    {
                                        uint idxSp = rd.ReadUInt32();
                                        uint col = rd.ReadUInt32();
                                        if (idxSp < (uint)lim)
                                            arr[idxSp] = UintToColor(col);
                                    }
                                    break;
                                case V3FmtDense:     // dense
                                    {
                                        // Reads at most w*h colors, and fewer if the payload is
                                        // short. Any pixels left unread stay transparent.
                                        int can = Math.Min(lim, dec.Length / 4);
                                        for (int r = 0; r < can; r++)
                                            arr[r] = UintToColor(rd.ReadUInt32());
                                        break;
                                    }
                                // This return leaves w, h and layers partly filled, since only the
                                // catch block resets them.
                                default:
                                    return false;
                            }
                        }
                        layers[li] = arr;
                    }
                    return true;
                }
            }
            catch
            {
                w = 0; h = 0; activeLayer = 0; fileLayerCount = 0; layers = null;
                return false;
            }
        }

        /// <summary>
        /// Copies as many layers as both sides have, and as many pixels per layer as both the file
        /// and the current grid hold. The surplus is dropped, and layers the file lacks stay
        /// cleared.
        /// </summary>
        private void ApplyLoadedLayerColors(Color[][] loadedLayers, int activeLayerLoaded)
        {
            // Clear all layers, copy what the file gave us, make all visible.
            for (int i = 0; i < LayerCount; i++)
                Array.Clear(layerColors[i], 0, layerColors[i].Length);
            int copyCount = Math.Min(loadedLayers.Length, LayerCount);
            for (int i = 0; i < copyCount; i++)
            {
                if (loadedLayers[i] == null) continue;
                int n = Math.Min(loadedLayers[i].Length, gridN * gridN);
                Array.Copy(loadedLayers[i], layerColors[i], n);
            }
            for (int i = 0; i < LayerCount; i++)
            {
                layerVisible[i] = true;
                layerNames[i] = "Layer " + (i + 1);
            }
            // Clamps the active layer into 0..7, whatever the file stored.
            activeLayer = Math.Max(0, Math.Min(7, activeLayerLoaded));
            RefreshCanvasTextureLayers();
            // Undo, redo and in-progress stroke state are dropped, so no history entry recorded
            // against the replaced pixels can be replayed onto the loaded image.
            _undo.Clear(); _redo.Clear(); _stroke.Clear(); _strokeMap.Clear();
        }

        /// <summary>
        /// Applies a parsed v3 container in the same order as the text importers: resize if the
        /// width differs from gridN, then replace layer contents, then clear overlayOpen and
        /// notify.
        /// </summary>
        void DoImportPixelIconV3(PainterCanvasSize newSize, int w, int h, int activeLayerLoaded, Color[][] loadedLayers)
        {
            if (gridN != w)
            {
                ConfigManager.sPainterCanvasSize = newSize;
                BuildUI(newSize);
            }

            ApplyLoadedLayerColors(loadedLayers, activeLayerLoaded);
            overlayOpen = false;
            NotificationManager.ShowMessage(string.Format("Loaded {0}×{1} Pixel Icon v3.", w, h));
        }

        #endregion

        /// <summary>
        /// Loads a bitmap resource as a flat row-major array of packed 32-bit pixels. It returns
        /// false when the key does not resolve to a Bitmap or when locking and copying throws.
        /// </summary>
        unsafe bool LoadTextureAsPixelIcon(string resKey, out int w, out int h, out uint[] pixels)
        {
            pixels = null;
            w = 0;
            h = 0;

            var bmp = ResourceStore.ResourceManager.GetObject(resKey) as System.Drawing.Bitmap;
            if (bmp == null)
                return false;

            BitmapData data = null;
            try
            {
                // LockBits converts any source format to 32bppArgb, so the copy below can treat
                // each pixel as 4 bytes.
                data = bmp.LockBits(
                    new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
                    ImageLockMode.ReadOnly,
                    PixelFormat.Format32bppArgb);

                w = bmp.Width;
                h = bmp.Height;
                pixels = new uint[w * h];

                byte* src = (byte*)(void*)data.Scan0;
                int stride = data.Stride;

                fixed (uint* outFixed = pixels)
                {
                    for (int y = 0; y < h; y++)
                    {
                        uint* dst = outFixed + y * w;
                        // Rows are addressed through Stride rather than w*4 because locked rows
                        // may carry padding.
                        uint* row = (uint*)(src + y * stride);

                        for (int x = 0; x < w; x++)
                        {
                            // Bitmap 32bppArgb is in-memory BGRA.
                            dst[x] = row[x];
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // UnlockBits must run before Dispose. The bitmap is disposed on every path,
                // including failure.
                if (data != null)
                    bmp.UnlockBits(data);
                bmp.Dispose();
            }
        }
        /// <summary>
        /// Returns at the first pixel with nonzero alpha on any layer; a canvas with only fully
        /// transparent pixels counts as empty.
        /// </summary>
        bool HasAnyNonTransparentPixel()
        {
            for (int layer = 0; layer < LayerCount; layer++)
            {
                for (int i = 0; i < layerColors[layer].Length; i++)
                {
                    if (layerColors[layer][i].A != 0) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns any string into a valid C#-style identifier. Every character that is not a letter,
        /// digit or underscore becomes '_', and '_' is prefixed when the name is empty or starts
        /// with something other than a letter or underscore. Example: "3d icon" becomes "_3d_icon",
        /// and "" becomes "_".
        /// </summary>
        static string SanitizeIdentifier(string name)
        {
            var sb = new StringBuilder(name.Length + 8);
            if (name.Length == 0 || (!char.IsLetter(name[0]) && name[0] != '_')) sb.Append('_');
            foreach (char c in name)
                sb.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            return sb.ToString();
        }

        /// <summary>
        /// Emits the pixel icon as C# source:
        /// – Format: AARRGGBB uint
        /// – Pixel data stored in row-major order (top row first, left-to-right)
        /// </summary>
        static string GeneratePixelIconCs(string iconName, uint[] data, int width, int height)
        {
            // The capacity is roughly 12 characters per "0xAARRGGBBu, " literal.
            var sb = new StringBuilder(16 + data.Length * 12);
            sb.AppendLine("// Auto-generated by GaldaRexPainter");
            sb.AppendLine("// Format: AARRGGBB (uint)");
            sb.AppendLine("using System;");
            sb.AppendLine();
            sb.AppendLine("namespace osu.PixelIcons");
            sb.AppendLine("{");
            sb.AppendLine("    public static class PixelIcon_Exports");
            sb.AppendLine("    {");
            // iconName is inserted verbatim into identifiers, so callers pass it through
            // SanitizeIdentifier first.
            sb.AppendLine($"        public const int {iconName}_Width  = {width};");
            sb.AppendLine($"        public const int {iconName}_Height = {height};");
            sb.AppendLine();
            sb.AppendLine($"        public static readonly uint[] {iconName} = new uint[]");
            sb.AppendLine("        {");

            for (int y = 0; y < height; y++)
            {
                sb.Append("            ");
                for (int x = 0; x < width; x++)
                {
                    uint argb = data[y * width + x];
                    sb.Append("0x").Append(argb.ToString("X8")).Append('u');
                    // A comma follows every element except the very last one of the last row. For
                    // example, a 2×2 icon emits "a, b, " and then "c, d" on two lines.
                    if (y != height - 1 || x != width - 1) sb.Append(", ");
                }
                sb.AppendLine();          // one row per line
            }

            sb.AppendLine("        };");
            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }
        /// <summary>
        /// Emits a class whose _Version constant is 2, which is what ParsePixelIconVersionOrDefault
        /// detects. Each layer is written as its _LayerNFormat code plus the uint array chosen by
        /// ChooseBestLayerFormat, so layer arrays differ in length and meaning.
        /// </summary>
        static string GeneratePixelIconCsV2(
		    string iconName,
		    int w,
		    int h,
		    int activeLayer,
		    Color[][] layerColors)
		{
		    StringBuilder sb = new StringBuilder();
		
		    sb.AppendLine("// Mr. Ladybug Pixel Icon v2");
		    sb.AppendLine("public static class " + iconName);
		    sb.AppendLine("{");
		    sb.AppendLine("    public const int _Version = 2;");
		    sb.AppendLine("    public const int _Width = " + w + ";");
		    sb.AppendLine("    public const int _Height = " + h + ";");
		    sb.AppendLine("    public const int _ActiveLayer = " + activeLayer + ";");
		
		    for (int layer = 0; layer < layerColors.Length; layer++)
		    {
		        uint[] layerData;
		        int format = ChooseBestLayerFormat(layerColors[layer], out layerData);
		
		        sb.AppendLine("    public const int _Layer" + layer + "Format = " + format + ";");
		        sb.AppendLine("    public static readonly uint[] _Layer" + layer + " = new uint[]");
		        sb.AppendLine("    {");
		
		        for (int i = 0; i < layerData.Length; i++)
		        {
		            // Wraps at 8 values per line. For example, 20 values produce lines of 8, 8 and
		            // 4, and the last line has no trailing comma.
		            if (i % 8 == 0)
		                sb.Append("        ");
		
		            sb.Append("0x" + layerData[i].ToString("X8", System.Globalization.CultureInfo.InvariantCulture) + "u");
		
		            if (i < layerData.Length - 1)
		                sb.Append(", ");
		
		            if (i % 8 == 7 || i == layerData.Length - 1)
		                sb.AppendLine();
		        }
		
		        sb.AppendLine("    };");
		    }
		
		    sb.AppendLine("}");
		    return sb.ToString();
		}

        /// <summary>
        /// Packs channels as 0xAARRGGBB. For example, R=255, G=128, B=0, A=255 gives 0xFFFF8000.
        /// UintToColor reverses this exactly.
        /// </summary>
        private static uint ColorToUint(Color c)
        {
            return ((uint)c.A << 24) | ((uint)c.R << 16) | ((uint)c.G << 8) | c.B;
        }

        private static Color UintToColor(uint u)
        {
            byte a = (byte)((u >> 24) & 0xFF);
            byte r = (byte)((u >> 16) & 0xFF);
            byte g = (byte)((u >> 8) & 0xFF);
            byte b = (byte)(u & 0xFF);
            return new Color(r, g, b, a);
        }

        /// <summary>
        /// Produces index/color pairs for visible pixels only, so the length is twice the number of
        /// visible pixels, and an empty layer yields an empty array.
        /// </summary>
        private static uint[] BuildSparseLayerData(Color[] pixels)
        {
            var data = new List<uint>();
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = pixels[i];
                if (c.A == 0)
                    continue;
                data.Add((uint)i);
                data.Add(ColorToUint(c));
            }
            return data.ToArray();
        }

        private static uint[] BuildDenseLayerData(Color[] pixels)
        {
            var data = new uint[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
                data[i] = ColorToUint(pixels[i]);
            return data;
        }

        // Format 2: ordered literal-run encoding.
        // Each run is: index, runLength, packedColor.
        // Zero-length runs are ignored by the game loader.
        private static uint[] BuildRunLayerData(Color[] pixels)
        {
            var data = new List<uint>();
            if (pixels == null || pixels.Length == 0)
                return data.ToArray();

            int start = 0;
            Color current = pixels[0];

            // The loop runs one step past the last pixel so the final open run is flushed;
            // endOfRow is true only at that extra step.
            for (int i = 1; i <= pixels.Length; i++)
            {
                bool endOfRow = (i == pixels.Length);
                bool colorChanged = !endOfRow && pixels[i] != current;

                if (endOfRow || colorChanged)
                {
                    int length = i - start;
                    data.Add((uint)start);
                    data.Add((uint)length);
                    data.Add(ColorToUint(current));

                    if (!endOfRow)
                    {
                        start = i;
                        current = pixels[i];
                    }
                }
            }

            return data.ToArray();
        }

        /// <summary>
        /// Builds all three encodings and keeps the shortest. Ties favour sparse, then runs,
        /// because the comparisons are strict. Example for 1024 pixels: one solid color gives
        /// sparse 2048, runs 3 and dense 1024, so runs wins; an empty layer gives sparse 0, so
        /// sparse wins with an empty array.
        /// </summary>
        private static int ChooseBestLayerFormat(Color[] pixels, out uint[] data)
        {
            uint[] sparse = BuildSparseLayerData(pixels);
            uint[] dense = BuildDenseLayerData(pixels);
            uint[] runs = BuildRunLayerData(pixels);

            data = sparse;
            int format = PixelLayerFormatSparse;

            if (runs.Length < data.Length)
            {
                data = runs;
                format = PixelLayerFormatRuns;
            }

            if (dense.Length < data.Length)
            {
                data = dense;
                format = PixelLayerFormatDense;
            }

            return format;
        }
        /// <summary>
        /// Writes one PNG per layer, all sharing one timestamped base name and suffixed layer0,
        /// layer1 and so on. An exception on any layer stops the remaining layers and reports the
        /// failure.
        /// </summary>
        void ExportAllLayersDebug()
        {
            try
            {
                string folder = GeneralHelper.Combine(
                    "Exports",
                    "ladybug-painter",
                    "layers"
                );

                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                string username = ConfigManager.sUsername;
                if (string.IsNullOrEmpty(username))
                    username = "Guest";

                string exportName = string.Format(
                    "{0}_painting_layers_{1}x{2}_{3:yyyyMMdd_HHmmss}",
                    username,
                    gridN,
                    gridN,
                    DateTime.Now
                );

                for (int layer = 0; layer < LayerCount; layer++)
                {
                    uint[] pixels = BuildLayerExportPixels(layer);

                    string layerSuffix = "layer" + layer;
                    string fullPath = Path.Combine(folder, exportName + "_" + layerSuffix + ".png");

                    // The last two arguments are passed through unchanged to SavePixels.
                    PixelIconTextureFactory.SavePixels(
                        pixels,
                        gridN,
                        gridN,
                        fullPath,
                        ImageFormat.Png,
                        null,
                        100
                    );
                }

                NotificationManager.ShowMessageMassive(
                    "Exported all layers to:\n" + folder,
                    2000,
                    NotificationManager.NotificationType.Info
                );
            }
            catch (Exception ex)
            {
                NotificationManager.ShowMessage("Layer export failed: " + ex.Message);
            }
        }
        /// <summary>
        /// Packs a layer with the same 0xAARRGGBB layout as ColorToUint. The output is sized
        /// gridN*gridN, so the source layer is expected to have exactly that many pixels.
        /// </summary>
        uint[] BuildLayerExportPixels(int layerIndex)
        {
            uint[] pixels = new uint[gridN * gridN];
            Color[] srcLayer = layerColors[layerIndex];
            int k = 0;
            for (int i = 0; i < srcLayer.Length; i++)
            {
                Color c = srcLayer[i];
                pixels[k] =
                    ((uint)c.A << 24) |
                    ((uint)c.R << 16) |
                    ((uint)c.G << 8) |
                    (uint)c.B;
                k++;
            }
            return pixels;
        }
        /// <summary>
        /// Unpacks each value with UintToColor, keeping both order and length.
        /// </summary>
        static Color[] ConvertUintPixelsToColors(uint[] pixels)
        {
            Color[] colors = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                colors[i] = UintToColor(pixels[i]);
            }
            return colors;
        }
        /// <summary>
        /// Decodes each layer's data by its format code and flattens all layers into one image.
        /// Both arrays must have at least LayerCount entries. A null or empty layer stays
        /// transparent, and an unrecognised format code is skipped.
        /// </summary>
        static uint[] BuildCompositePixelsFromLayerData(
		    int w,
		    int h,
		    int[] layerFormats,
		    uint[][] layerData)
		{
		    int count = w * h;
		    Color[][] layers = new Color[LayerCount][];
		
		    for (int layer = 0; layer < LayerCount; layer++)
		        layers[layer] = new Color[count];
		
		    for (int layer = 0; layer < LayerCount; layer++)
		    {
		        uint[] data = layerData[layer];
		        int format = layerFormats[layer];
		
		        if (data == null || data.Length == 0)
		            continue;
		
		        if (format == PixelLayerFormatSparse)
		        {
		            // Sparse:
		            // index, packedColor, index, packedColor, ...
		            for (int i = 0; i + 1 < data.Length; i += 2)
		            {
		                int p = (int)data[i];
		                if (p < 0 || p >= count)
		                    continue;
		
		                layers[layer][p] = UintToColor(data[i + 1]);
		            }
		        }
		        else if (format == PixelLayerFormatDense)
		        {
		            // Dense:
		            // width*height color values in row-major order.
		            int limit = Math.Min(data.Length, count);
		            for (int i = 0; i < limit; i++)
		                layers[layer][i] = UintToColor(data[i]);
		        }
		        else if (format == PixelLayerFormatRuns)
		        {
		            // Ordered literal-run encoding:
		            // start, length, packedColor
		            for (int i = 0; i + 2 < data.Length; i += 3)
		            {
		                int start = (int)data[i];
		                int length = (int)data[i + 1];
		                Color color = UintToColor(data[i + 2]);
		
		                if (length <= 0)
		                    continue;
		
		                int from = Math.Max(0, start);
		                int to = Math.Min(start + length, count);
		
		                for (int p = from; p < to; p++)
		                    layers[layer][p] = color;
		            }
		        }
		    }
		
		    uint[] final = new uint[count];
		
		    // The topmost layer with any alpha wins outright, with no blending. For example, red
		    // on layer 0 under blue on layer 2 gives blue. A pixel transparent on every layer
		    // becomes TransparentWhite.
		    for (int i = 0; i < count; i++)
		    {
		        Color composite = Color.TransparentWhite;
		
		        for (int layer = 0; layer < LayerCount; layer++)
		        {
		            Color c = layers[layer][i];
		            if (c.A > 0)
		                composite = c;
		        }
		
		        final[i] = ColorToUint(composite);
		    }
		
		    return final;
		}
    }
}
