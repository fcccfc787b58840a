/*
 * The game's own textures, looked up by name in the resource store (where a name's hyphens are
 * underscores) and kept once loaded. The high-resolution version (name_2x) is preferred and drawn
 * at half its pixel size. Missing art gives a blank placeholder, a 1x1 transparent texture, but
 * the art of a control the user presses gets the size at which the layout lays that control out, as a
 * flat half-transparent rectangle, so it shows where it is and takes clicks.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.Graphics.Skinning;

namespace osu.Graphics
{
    internal static partial class TextureManager
    {
        private static readonly Dictionary<string, pTexture> loaded = new Dictionary<string, pTexture>();
        private static pTexture placeholder;

        /// <summary>
        /// The size of each pressed control's art, read from the layouts that place it.
        /// </summary>
        private static readonly Dictionary<string, Point> controlSizes = new Dictionary<string, Point>
        {
            // Song select: three buttons from x 140, 48 apart, from y 426 to the bottom (480); the hover
            // image lies over each.
            { "selection-mods", new Point(48, 54) },
            { "selection-mods-over", new Point(48, 54) },
            { "selection-random", new Point(48, 54) },
            { "selection-random-over", new Point(48, 54) },
            { "selection-options", new Point(48, 54) },
            { "selection-options-over", new Point(48, 54) },
            // The back button, its origin 146 above the bottom left corner, left of the mods button.
            { "menu-back", new Point(140, 146) },
            // The ranking switch and its page buttons, centred 18 apart.
            { "rank-online", new Point(16, 16) },
            { "rank-offline", new Point(16, 16) },
            { "rank-prev", new Point(16, 16) },
            { "rank-next", new Point(16, 16) },
            { "rank-refresh", new Point(16, 16) },
            // The sort tabs, origin (70, 12) at the middle, 74 apart (they overlap).
            { "selection-tab", new Point(140, 24) },
            // A map row of the song list, 40 apart at full scale (a score row: 33 apart at 0.55).
            { "menu-button-background", new Point(500, 40) },
            // The start button: its circle's radius is 125.
            { "menu-osu", new Point(250, 250) },
            // Mod selection: columns 85 apart, rows 60 apart, grown by 1.2 under the mouse.
            { "selection-mod-easy", new Point(64, 48) },
            { "selection-mod-nofail", new Point(64, 48) },
            { "selection-mod-novideo", new Point(64, 48) },
            { "selection-mod-hidden", new Point(64, 48) },
            { "selection-mod-hardrock", new Point(64, 48) },
            { "selection-mod-suddendeath", new Point(64, 48) },
            { "selection-mod-doubletime", new Point(64, 48) },
            { "selection-mod-relax", new Point(64, 48) },
            // The results screen's buttons, centred at x 520, 60 apart.
            { "ranking-retry", new Point(200, 50) },
            { "ranking-replay", new Point(200, 50) },
            { "ranking-back", new Point(200, 50) },
            // The pause and fail menu's buttons, centred 110 apart, grown by 1.2 under the mouse.
            { "pause-continue", new Point(300, 80) },
            { "pause-retry", new Point(300, 80) },
            { "pause-back", new Point(300, 80) },
            // The skip button, from (505, 389) to the bottom right corner.
            { "play-skip", new Point(135, 91) },
            // A replay's end and speed buttons, centred at x 600, 20 apart, reaching the right edge.
            { "overlay-endreplay", new Point(76, 16) },
            { "overlay-1x", new Point(76, 16) },
            { "overlay-2x", new Point(76, 16) },
            // The music controls (main menu, 20 apart at the top) and the editor's playback buttons
            // (25 apart in its bottom bar), grown by 1.4 under the mouse.
            { "editor-button-ff", new Point(16, 16) },
            { "editor-button-play", new Point(16, 16) },
            { "editor-button-pause", new Point(16, 16) },
            { "editor-button-stop", new Point(16, 16) },
            { "editor-button-test", new Point(16, 16) },
            // The editor's timeline zoom buttons, centred 16 apart at its left.
            { "editor-timeline-plus", new Point(12, 12) },
            { "editor-timeline-minus", new Point(12, 12) },
            // The editor's playback rates, centred 40 apart in the bottom bar under the rate arrow.
            { "editor-rate-25", new Point(36, 20) },
            { "editor-rate-50", new Point(36, 20) },
            { "editor-rate-75", new Point(36, 20) },
            { "editor-rate-100", new Point(36, 20) },
            // Compose: the tools left of the play field (which begins at x 64), the note sounds and snaps
            // right of it (from x 590), each 60 apart; the break button under the divisor slider (x 450 to 590).
            { "editor-draw-select", new Point(60, 56) },
            { "editor-draw-normal", new Point(60, 56) },
            { "editor-draw-slider", new Point(60, 56) },
            { "editor-draw-spinner", new Point(60, 56) },
            { "editor-draw-newcombo", new Point(50, 56) },
            { "editor-sound-whistle", new Point(50, 56) },
            { "editor-sound-finish", new Point(50, 56) },
            { "editor-draw-beatsnap", new Point(50, 56) },
            { "editor-draw-distsnap", new Point(50, 56) },
            { "editor-break-time", new Point(140, 20) },
            // Design: the background and colour buttons, centred 30 apart under its text.
            { "editor-design-background", new Point(200, 24) },
            { "editor-design-colour", new Point(200, 24) },
            // Timing: a selector's arrows, centred 12 in from its ends and 10 below its top (rows 30 apart);
            // the reset button left of the beat squares (x 512), the tap button under them (x 514 to 636);
            // the manual timing button right of the selectors (which end at x 394), over two rows.
            { "editor-beat-selector-buttonleft", new Point(24, 20) },
            { "editor-beat-selector-buttonright", new Point(24, 20) },
            { "editor-beat-reset-button", new Point(52, 20) },
            { "editor-beat-tap-button", new Point(122, 40) },
            { "editor-timing-manual", new Point(100, 40) },
        };

        internal static pTexture Load(string name, SkinSource source = SkinSource.All)
        {
            return find(name) ?? Placeholder;
        }

        /// <summary>
        /// Loads a texture that stays in memory for the whole run.
        /// </summary>
        internal static pTexture LoadPermanent(string name, SkinSource source = SkinSource.All)
        {
            return Load(name, source);
        }

        /// <summary>
        /// The frames of an animation (name-0, name-1, ...); without frames, the single texture of
        /// that name, or none when loadSingle is false.
        /// </summary>
        internal static pTexture[] LoadAll(string name, SkinSource source = SkinSource.All, bool loadSingle = true)
        {
            List<pTexture> frames = new List<pTexture>();
            pTexture frame;
            while ((frame = find(name + "-" + frames.Count)) != null)
                frames.Add(frame);

            if (frames.Count == 0 && loadSingle)
                frames.Add(Load(name, source));

            return frames.ToArray();
        }

        internal static pTexture Placeholder
        {
            get
            {
                if (placeholder == null)
                {
                    placeholder = new pTexture(1, 1);
                    placeholder.SetData(new byte[4]);
                }

                return placeholder;
            }
        }

        /// <summary>
        /// The placeholder of a pressed control's missing art: a flat half-transparent white rectangle of
        /// the control's size; null for any other name.
        /// </summary>
        internal static pTexture ControlPlaceholder(string name)
        {
            if (name == null || !controlSizes.TryGetValue(name, out Point size))
                return null;

            byte[] pixels = new byte[size.X * size.Y * 4];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = (byte)(i % 4 == 3 ? 80 : 255);

            pTexture texture = new pTexture(size.X, size.Y);
            texture.SetData(pixels);
            return texture;
        }

        private static pTexture find(string name)
        {
            // Screens also load their art on background threads (the status overlay does).
            lock (loaded)
            {
                if (loaded.TryGetValue(name, out pTexture texture))
                    return texture;

                string key = name.Replace('-', '_');
                texture = pTexture.FromResourceStore(key + "_2x");
                if (texture != null)
                    texture.DpiScale = 2;
                else
                    texture = pTexture.FromResourceStore(key);

                pTexture control = texture == null || texture.Width * texture.Height == 1 ? ControlPlaceholder(name) : null;
                if (control != null)
                {
                    texture?.Dispose();
                    texture = control;
                }

                if (texture != null)
                {
                    texture.AssetName = name;
                    loaded[name] = texture;
                }

                return texture;
            }
        }
    }
}
