/*
 * Holds the shared static layout and scroll-speed state for the mania ruleset. Assigning Column
 * loads the mania skin for that key count, checks it, rebuilds every per-column array (widths,
 * offsets, scale factors, keys, texture names) and picks the special column; ColorAt,
 * NoteKeyStrAt, ColumnAt and the snap helpers then read that count. SetSpeed combines the stored
 * speed, any per-beatmap speed, the DoubleTime/HalfTime mods and the beatmap's BPM value into
 * relativeSpeed, which DistanceAt and TimeAt use to convert between time and scroll distance.
 * ColumnWithMod and ColumnWithoutMod derive a key count from the beatmap or Key mods, and
 * JudgementBemani holds scoring constants.
 */
using System;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Configuration;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Graphics.Skinning;
using osu.Helpers;
using osu.Input;
using osu_common;
using osu_common.Helpers;
using osu.Graphics.Notifications;

namespace osu.GameModes.Play.Rulesets.Bemani
{
    internal static class ConfigMania
    {
        /// <summary>
        /// 512 divided by the current column count, set by the Column setter; for 4 columns it is
        /// 128.
        /// </summary>
        internal static float WidthDivisor;
        internal const int SPEED_MIN = 1;
        internal const int SPEED_MAX = 40;
        internal const int SPEED_DEFAULT = 12;
        /// <summary>
        /// Reference BPM: used when no usable beatmap BPM exists, and as the divisor that turns
        /// speed into relative speed.
        /// </summary>
        internal const double SPEED_FACTOR = 100;

        /// <summary>
        /// The two non-white colours ColorAt can return: color2 for alternate lanes, colorS for the
        /// special lane.
        /// </summary>
        private static Microsoft.Xna.Framework.Graphics.Color
            color2 = new Microsoft.Xna.Framework.Graphics.Color(250, 170, 212),
            colorS = new Microsoft.Xna.Framework.Graphics.Color(247, 236, 0);

        /// <summary>
        /// Defaults only; the Column setter overwrites ColumnStart (clamped to 0..460) and
        /// HitPosition (clamped to 240..480) from the skin.
        /// </summary>
        internal static int
            MaxColumn = 10,

            ColumnStart = 60,
            HitPosition = 402;

        internal static bool UpsideDown = false;

        /// <summary>
        /// Backing field for Column; the arrays below start sized for 7 and are reallocated on
        /// every Column assignment.
        /// </summary>
        private static int column = 7;
        internal static float[]
            WidthFactor = new float[column],
            HeightFactor = new float[column];

        internal static int[]
            ColumnWidth = new int[column],
            ColumnOffset = new int[column];
        internal static int
            ColumnWidthTotal = 0,
            ColumnDisplayTotal = 0;

        internal static Keys[] ColumnKey = new Keys[column];
        internal static string[] ColumnKeyStr = new string[column];
        internal static string[] ColumnNoteStr = new string[column];

        /// <summary>
        /// Constants behind WidthFactor and HeightFactor: a 30-wide column gives WidthFactor
        /// 30*0.1875/30 = 0.1875 and HeightFactor 0.10406*30/30 = 0.10406, while a 60-wide column
        /// gives 0.375 and 0.05203.
        /// </summary>
        private static float
            wFactor = 3f / 16,
            hFactor = 0.10406f;
        private static int
            cFactor = 30;
        /// <summary>
        /// Smallest WidthFactor across columns, reset to float.MaxValue before each rebuild so the
        /// first column always replaces it.
        /// </summary>
        internal static float
            MinFactor = int.MaxValue;

        internal static float
            UnitHeight = 8f * 64 / 60;

        /// <summary>
        /// RandomStart becomes 1 only for 8 columns; SpecialColumn stays -1 when the layout has no
        /// special lane.
        /// </summary>
        internal static int
            RandomStart = 0,
            SpecialColumn = -1;
        /// <summary>
        /// Set by an Owned call; while true, calls that are neither Owned nor Reload are ignored
        /// until the next Reload clears it.
        /// </summary>
        private static bool isSpeedOwned;
        private static int speed = SPEED_DEFAULT;
        private static double relativeSpeed = SPEED_DEFAULT;
        private static double effectiveBPM = SPEED_FACTOR;
        /// <summary>
        /// Last beatmap whose BPM was read, so primaryBPM is recomputed only when the current
        /// beatmap object changes.
        /// </summary>
        private static Beatmap currentBeatmap;
        private static double primaryBPM = SPEED_FACTOR;

        internal static int Speed
        {
            get { return speed; }
            // Routed as Owned, so the value is also written to the config and, if enabled, to the
            // current beatmap.
            set { SetSpeed(value, ManiaSpeedSet.Owned); }
        }
        internal static double RelativeSpeed
        {
            get { return relativeSpeed; }
        }

        internal static double EffectiveBPM
        {
            get { return effectiveBPM; }
        }

        /// <summary>
        /// Returns true only when relativeSpeed changed. Reload discards the passed value and reads
        /// it from the beatmap or config; Owned saves the value; Legacy treats the value as a
        /// relative speed and derives speed from it.
        /// </summary>
        internal static bool SetSpeed(int value, ManiaSpeedSet set)
        {
            if ((set & ManiaSpeedSet.Reload) > 0)
            {
                if (BeatmapManager.Current == null)
                {
                    // With no beatmap the global setting is used and the cached primaryBPM is kept
                    // unless it is not positive.
                    value = ConfigManager.sManiaSpeed;
                    if (primaryBPM <= 0)
                        primaryBPM = SPEED_FACTOR;
                }
                else
                {
                    // A per-beatmap speed is used only when that option is on and the beatmap has
                    // a positive stored speed.
                    value = ConfigManager.sUsePerBeatmapManiaSpeed &&
                        BeatmapManager.Current.BemaniSpeed > 0 ?
                        BeatmapManager.Current.BemaniSpeed :
                        ConfigManager.sManiaSpeed;

                    if (!ReferenceEquals(BeatmapManager.Current, currentBeatmap))
                    {
                        currentBeatmap = BeatmapManager.Current;
                        primaryBPM = GetPrimaryBPM(currentBeatmap);
                    }
                }
                isSpeedOwned = false;
            }
            else if ((set & ManiaSpeedSet.Owned) == 0 && isSpeedOwned)
                return false;

            // Clamped to 1..40 whichever source the value came from, so a stored 0 becomes 1.
            value = OsuMathHelper.Clamp(value, SPEED_MIN, SPEED_MAX);

            if ((set & ManiaSpeedSet.Owned) > 0)
            {
                isSpeedOwned = true;
                ConfigManager.sManiaSpeed = value;
                if (BeatmapManager.Current != null &&
                    ConfigManager.sUsePerBeatmapManiaSpeed)
                    BeatmapManager.Current.BemaniSpeed = value;
            }

            // DoubleTime takes precedence over HalfTime: a primary BPM of 200 gives 300 under
            // DoubleTime and 150 under HalfTime.
            effectiveBPM = primaryBPM *
                (ModManager.CheckActive(osu_common.Mods.DoubleTime)
                    ? 1.5
                    : ModManager.CheckActive(osu_common.Mods.HalfTime)
                        ? 0.75
                        : 1);

            double oldRS = relativeSpeed;
            // With BPM scaling on, relativeSpeed equals speed; otherwise speed 12 at an effective
            // 200 BPM gives 12*100/200 = 6, which keeps on-screen speed constant across BPMs.
            // Math.Max stops a BPM below 1 from dividing by zero.
            if ((set & ManiaSpeedSet.Legacy) == 0)
            {
                speed = value;
                relativeSpeed = speed
                    * (ConfigManager.sManiaSpeedBPMScale
                        ? 1
                        : SPEED_FACTOR / Math.Max(effectiveBPM, 1));
            }
            else
            {
                // Legacy: relative speed 12 at an effective 150 BPM gives speed round(12*150/100)
                // = 18, clamped to 1..40.
                relativeSpeed = value;
                speed = OsuMathHelper.Clamp((int)Math.Round(
                    relativeSpeed * effectiveBPM / SPEED_FACTOR),
                    SPEED_MIN, SPEED_MAX);
            }
            return relativeSpeed != oldRS;
        }

        /// <summary>
        /// The delta is clamped inside SetSpeed, so repeated presses at the limit leave the speed
        /// unchanged but still show the message.
        /// </summary>
        internal static void AdjustSpeed(int delta)
        {
            SetSpeed(speed + delta, ManiaSpeedSet.Owned);

            NotificationManager.ShowMessageMassive(
                string.Format(LocalisationManager.GetString(OsuString.ConfigMania_OsuManiaSpeedSet), GetSpeedString()),
                1750, NotificationManager.NotificationType.Info);
        }

        internal static string GetSpeedString()
        {
            // Speed without decimals plus the localised label of the current scaling mode.
            return string.Format("{0:0} ({1})", Speed, ConfigManager
                .sManiaSpeedBPMScale
                    ? LocalisationManager.GetString(OsuString.ConfigMania_BPMscale)
                    : LocalisationManager.GetString(OsuString.ConfigMania_Fixed));
        }

        private static double GetPrimaryBPM(Beatmap map)
        {
            // Falls back to 100 for a missing beatmap or a Z that is not positive; the negated
            // comparison also sends NaN to the fallback.
            if (map == null)
                return SPEED_FACTOR;
            else if (!(map.BeatsPerMinuteRange.Z > 0))
                return SPEED_FACTOR;
            else
                return map.BeatsPerMinuteRange.Z;
        }

        internal static int Column
        {
            get
            {
                return column;
            }
            // Setting a column count reloads the skin for it and rebuilds all layout state; the
            // order matters because NoteKeyStrAt and the key switch below read the new column
            // value.
            set
            {
                column = value;

                SkinManager.LoadManiaSkin(value, true);
                ManiaSkin skin = SkinManager.CurrentManiaSkin;

                // The skin must supply at least one width per column and exactly one more column
                // line than widths.
                if (skin.ColumnWidth.Count < column ||
                    skin.ColumnLine.Count < column + 1 ||
                    skin.ColumnLine.Count != skin.ColumnWidth.Count + 1)
                    throw new Exception("Configuration error");

                WidthFactor = new float[column];
                HeightFactor = new float[column];
                ColumnWidth = new int[column];
                ColumnOffset = new int[column];
                ColumnKey = new Keys[column];
                ColumnKeyStr = new string[column];
                ColumnNoteStr = new string[column];

                WidthDivisor = 512f / column;

                ColumnStart = Math.Max(0, Math.Min(skin.ColumnStart, 460));
                ColumnWidthTotal = 0;
                HitPosition = Math.Max(240, Math.Min(skin.HitPosition, 480));
                UpsideDown = skin.UpsideDown;
                MinFactor = float.MaxValue;
                RandomStart = 0;
                SpecialColumn = -1;

                // Offsets accumulate from ColumnStart: start 136 with four 30-wide columns gives
                // offsets 136, 166, 196, 226 and a total of 120.
                for (int i = 0; i < column; i++)
                {
                    ColumnWidth[i] = skin.ColumnWidth[i];
                    WidthFactor[i] = ColumnWidth[i] * wFactor / cFactor;
                    HeightFactor[i] = hFactor * cFactor / ColumnWidth[i];
                    ColumnOffset[i] = ColumnWidthTotal + ColumnStart;
                    ColumnWidthTotal += ColumnWidth[i];

                    if (WidthFactor[i] < MinFactor)
                        MinFactor = WidthFactor[i];

                    // Texture names get a suffix chosen by NoteKeyStrAt, so the same pattern
                    // drives textures and ColorAt colours.
                    bindColumn(i, NoteKeyStrAt(i, skin));
                }

                ColumnDisplayTotal = ColumnWidthTotal;

                // Skin widths beyond the active count widen only the display total, not the
                // playable total.
                for (int i = column; i < skin.ColumnWidth.Count; i++)
                    ColumnDisplayTotal += skin.ColumnWidth[i];

                // Binds keys per count; odd counts put the special lane in the middle (3 keys: 1,
                // 5: 2, 7: 3, 9: 4). Counts outside 1..10 bind no keys. For 4 columns, starting at
                // Key3 and skipping Key5 gives Key3, Key4, Key6, Key7.
                switch (column)
                {
                    case 1:
                        bindColumnKey(0, 0, Bindings.Key1);
                        break;
                    case 2:
                        bindColumnKey(0, 1, Bindings.Key1);
                        break;
                    case 3:
                        bindColumnKey(0, 2, Bindings.Key2);
                        SpecialColumn = 1;
                        break;
                    case 4:
                        bindColumnKey(0, 3, Bindings.Key3, Bindings.Key5);
                        break;
                    case 5:
                        bindColumnKey(0, 4, Bindings.Key3);
                        SpecialColumn = 2;
                        break;
                    case 6:
                        {
                            // With the special style the edge column chosen by the skin takes
                            // KeySpecial and the other five get consecutive bindings from Key3;
                            // otherwise six bindings run from Key2, skipping Key5.
                            bool useScr = skin.SpecialStyle;
                            if (useScr)
                            {
                                if (skin.SpecialPositionLeft)
                                    SpecialColumn = 0;
                                else
                                    SpecialColumn = 5;
                            }

                            if (useScr)
                            {
                                ColumnKey[SpecialColumn] = GetCustomKey(Bindings.KeySpecial, SpecialColumn);
                                int start = skin.SpecialPositionLeft ? 1 : 0;
                                bindColumnKey(start, start + 4, Bindings.Key3);
                            }
                            else
                                bindColumnKey(0, 5, Bindings.Key2, Bindings.Key5);
                        }
                        break;
                    case 7:
                        bindColumnKey(0, 6, Bindings.Key2);
                        SpecialColumn = 3;
                        break;
                    case 8:
                        {
                            // 8 columns always set RandomStart to 1; the special-lane layout
                            // mirrors the 6-column case, starting at Key2.
                            RandomStart = 1;
                            bool useScr = skin.SpecialStyle;
                            if (useScr)
                            {
                                if (skin.SpecialPositionLeft)
                                    SpecialColumn = 0;
                                else
                                    SpecialColumn = 7;
                            }

                            if (useScr)
                            {
                                ColumnKey[SpecialColumn] = GetCustomKey(Bindings.KeySpecial, SpecialColumn);
                                int start = skin.SpecialPositionLeft ? 1 : 0;
                                bindColumnKey(start, start + 6, Bindings.Key2);
                            }
                            else
                                bindColumnKey(0, 7, Bindings.Key1, Bindings.Key5);
                        }
                        break;
                    case 9:
                        bindColumnKey(0, 8, Bindings.Key1);
                        SpecialColumn = 4;
                        break;
                    case 10:
                        {
                            // The special lane sits at column 0 or 9, and the remaining nine
                            // columns are bound from Key1.
                            bool useScr = skin.SpecialStyle;
                            if (useScr)
                                SpecialColumn = skin.SpecialPositionLeft ? 0 : 9;

                            if (useScr)
                            {
                                ColumnKey[SpecialColumn] = GetCustomKey(Bindings.KeySpecial, SpecialColumn);
                                int start = skin.SpecialPositionLeft ? 1 : 0;
                                bindColumnKey(start, start + 8, Bindings.Key1);
                            }
                            else
                                bindColumnKey(0, 9, Bindings.Key1);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A skin entry named "Key" plus the column index overrides the binding; the special column
        /// is looked up by its own column index, not by KeySpecial.
        /// </summary>
        internal static Keys GetCustomKey(Bindings bind, int key)
        {
            Keys k;
            if (SkinManager.CurrentManiaSkin.KeyDict.TryGetValue("Key" + key, out k))
                return k;
            else
                return BindingManager.For(bind);
        }

        /// <summary>
        /// The end index is inclusive. After each column the binding advances by one in integer
        /// order, stepping once more if it lands on skip.
        /// </summary>
        private static void bindColumnKey(int start, int end, Bindings bind,
            Bindings skip = Bindings.None)
        {
            for (int i = start; i <= end; i++)
            {
                ColumnKey[i] = GetCustomKey(bind, i);
                bind = (Bindings)((int)bind + 1);
                if (bind == skip) bind = (Bindings)((int)bind + 1);
            }
        }

        private static void bindColumn(int col, string suffix)
        {
            ColumnNoteStr[col] = SkinManager.CurrentManiaSkin.ManiaNotePrefix + suffix;
            ColumnKeyStr[col] = SkinManager.CurrentManiaSkin.ManiaKeyPrefix + suffix;
        }

        /// <summary>
        /// Colour for a lane: refColumn defaults to the current count, and the special lane is
        /// column 0, or the last column when adjustSpecial is set. With 4 columns, columns 1 and 2
        /// get color2 and 0 and 3 stay white; with 7, column 3 gets colorS.
        /// </summary>
        internal static Microsoft.Xna.Framework.Graphics.Color ColorAt(int col, int refColumn = -1,
            bool adjustSpecial = false)
        {
            if (refColumn == -1)
                refColumn = column;

            bool useScr = SkinManager.CurrentManiaSkin.SpecialStyle;
            int specialCol = adjustSpecial ? refColumn - 1 : 0;

            // colorS for the special lane applies only to 6 and 8 columns when the skin uses the
            // special style.
            if (col == specialCol && useScr)
                if (refColumn == 6 || refColumn == 8)
                    return colorS;

            if (refColumn == 7 && col == 3)
                return colorS;

            if (refColumn != 8 && refColumn != 6)
            {
                if (col == 1 || col == refColumn - 2)
                    return color2;
            }

            if (refColumn == 8 || refColumn == 6)
            {
                if (useScr)
                {
                    // With a special lane, 6 and 8 columns alternate color2 by parity, shifted by
                    // one depending on which side the lane is.
                    if ((col % 2 == 1 && adjustSpecial) || (col % 2 == 0 && !adjustSpecial))
                        return color2;
                }
                else
                {
                    if (refColumn == 8)
                        switch (col)
                        {
                            case 1: case 3: case 4: case 6:
                                return color2;
                        }

                    if (refColumn == 6)
                        if (col == 1 || col == 4)
                            return color2;
                }
            }

            return Microsoft.Xna.Framework.Graphics.Color.White;
        }

        /// <summary>
        /// Same pattern as ColorAt but returns skin texture names, using the skin's own
        /// special-lane side and the current column count instead of parameters.
        /// </summary>
        internal static string NoteKeyStrAt(int col, ManiaSkin skin)
        {
            bool useScr = skin.SpecialStyle;
            int specialCol = skin.SpecialPositionLeft ? 0 : column - 1;

            if (col == specialCol && useScr)
                if (column == 6 || column == 8)
                    return skin.ManiaSpecial;

            if (column == 7 && col == 3)
                return skin.ManiaSpecial;

            if (column != 8 && column != 6)
            {
                if (col == 1 || col == column - 2)
                    return skin.ManiaNormal2;
            }

            if (column == 8 || column == 6)
            {
                if (useScr)
                {
                    if ((col % 2 == 1 && !skin.SpecialPositionLeft) ||
                        (col % 2 == 0 && skin.SpecialPositionLeft))
                        return skin.ManiaNormal2;
                }
                else
                {
                    if (column == 8)
                        switch (col)
                        {
                            case 1: case 3: case 4: case 6:
                                return skin.ManiaNormal2;
                        }

                    if (column == 6)
                        if (col == 1 || col == 4)
                            return skin.ManiaNormal2;
                }
            }

            return skin.ManiaNormal1;
        }

        /// <summary>
        /// Scroll distance for an interval at this time, using the beat length there; requires a
        /// current beatmap. With relativeSpeed 12, interval 500 and beat length 500 it gives
        /// 21*12*500/500 = 252, truncated toward zero.
        /// </summary>
        internal static int DistanceAt(int offset, int intv)
        {
            double beatLen = AudioEngine.beatLengthAt(offset,
                BeatmapManager.Current.PlayMode == PlayModes.OsuMania);

            return (int)(21 * relativeSpeed * intv / beatLen);
        }

        /// <summary>
        /// Same formula with the beat length supplied by the caller.
        /// </summary>
        internal static int DistanceAt(double beatLen, double intv)
        {
            return (int)(21 * relativeSpeed * intv / beatLen);
        }

        /// <summary>
        /// Inverse of DistanceAt: distance 252, beat length 500 and relativeSpeed 12 give
        /// 252*500/21/12 = 500.
        /// </summary>
        internal static int TimeAt(int offset, int distance)
        {
            double beatLen = AudioEngine.beatLengthAt(offset,
                BeatmapManager.Current.PlayMode == PlayModes.OsuMania);

            return (int)(distance * beatLen / 21 / relativeSpeed);
        }

        /// <summary>
        /// Maps an x in the 512-wide field to a column; with 4 columns x = 300 gives floor(300/128)
        /// = 2, and large x is capped at the last column.
        /// </summary>
        internal static int ColumnAt(Microsoft.Xna.Framework.Vector2 pos, bool special = false, int refColumn = -1)
        {
            if (refColumn == -1)
                refColumn = column;

            // Special 8-key mapping splits the width into 7 lanes and adds 1, so results run 1..7
            // and leave column 0 to the special lane.
            if (special && refColumn == 8)
            {
                float specialWidth = 512f / 7;

                return Math.Min((int)Math.Floor(Math.Max(0, pos.X) / specialWidth), 6) + 1;
            }

            float width = 512f / refColumn;

            return (int)Math.Min(Math.Floor(pos.X / width), refColumn - 1);
        }

        internal static int KeyValueAt(int col)
        {
            // One bit per column: column 3 gives 8, so several held columns can be combined into
            // one integer.
            return (int)Math.Pow(2, col);
        }

        /// <summary>
        /// Snaps x to the centre of its column: with 4 columns x = 300 is column 2, centred at
        /// 2.5*128 = 320; x = 512 computes column 4, which is pulled back to 3.5*128 = 448.
        /// </summary>
        internal static Microsoft.Xna.Framework.Vector2 SnapPosition(Microsoft.Xna.Framework.Vector2 org)
        {
            double col = Math.Floor(org.X * column / 512);

            return new Microsoft.Xna.Framework.Vector2((int)(((col >= column ? col - 0.5 : 0.5 + col)) * (512 / (double)column)), org.Y);
        }

        /// <summary>
        /// Centre x for a given column index, using the same formula as SnapPosition.
        /// </summary>
        internal static int SnapPositionX(int col)
        {
            return (int)((col >= column ? col - 0.5 : 0.5 + col) * (512 / (double)column));
        }

        /// <summary>
        /// Guesses a key count from the share of sliders and spinners among all objects: 10 of 100
        /// gives 0.1 and 7 keys; 0.4 with circle size 4 and overall difficulty 5.5 gives min(6, 7)
        /// = 6. With zero objects the ratio is NaN or infinite, and NaN fails every test down to
        /// the last line.
        /// </summary>
        private static int getOriginKey(Beatmap map)
        {
            float speedSpacingRate =
                (map.countSlider + map.countSpinner) / (float)(map.ObjectCount);

            if (speedSpacingRate < 0.2) return 7;

            if (speedSpacingRate < 0.3 || map.DifficultyCircleSize >= 5)
                return map.DifficultyOverall > 5 ? 7 : 6;

            if (speedSpacingRate > 0.6)
                return map.DifficultyOverall > 4 ? 5 : 4;

            return Math.Max(4, Math.Min((int)map.DifficultyOverall + 1, 7));
        }
        /// <summary>
        /// Key value without any mod.
        /// E.g. if PlayModes.OsuMania => the beatmap's own key count; else => based on the beatmap's objects and difficulty.
        /// </summary>
        internal static int ColumnWithoutMod(Beatmap map)
        {
            // Mania beatmaps store their key count in the circle size, truncated to an int here.
            if (map.PlayMode == PlayModes.OsuMania)
                return (int)map.DifficultyCircleSize;

            return getOriginKey(map);
        }

        /// <summary>
        /// Key value with possible mods.
        /// E.g. osu! with Key7 mod => 7 key.
        /// </summary>
        /// <param name="map">The beatmap to check.</param>
        /// <returns>The effective key value.</returns>
        internal static int ColumnWithMod(Beatmap map)
        {
            // A missing beatmap defaults to 4 keys.
            if (map == null)
                return 4;

            // In replays the mods recorded with the replay decide the count, not the live mod
            // selection.
            if (InputManager.ReplayMode)
                return ColumnWithMod(map, InputManager.ReplayScore.enabledMods);

            return ColumnWithMod(map, (osu_common.Mods)ModManager.ModStatus);
        }

        internal static int ColumnWithMod(Beatmap map, osu_common.Mods allMods)
        {
            if (map == null)
                return 4;

            // Key mods are checked only for beatmaps from other modes; the highest active Key mod
            // wins, and with none the count is estimated.
            if (map.PlayMode == PlayModes.OsuMania)
                return (int)map.DifficultyCircleSize;

            if (ModManager.CheckActive(allMods, osu_common.Mods.Key9))
                return 9;
            if (ModManager.CheckActive(allMods, osu_common.Mods.Key8))
                return 8;
            if (ModManager.CheckActive(allMods, osu_common.Mods.Key7))
                return 7;
            if (ModManager.CheckActive(allMods, osu_common.Mods.Key6))
                return 6;
            if (ModManager.CheckActive(allMods, osu_common.Mods.Key5))
                return 5;
            if (ModManager.CheckActive(allMods, osu_common.Mods.Key4))
                return 4;
            if (ModManager.CheckActive(allMods, osu_common.Mods.Key3))
                return 3;
            if (ModManager.CheckActive(allMods, osu_common.Mods.Key2))
                return 2;
            if (ModManager.CheckActive(allMods, osu_common.Mods.Key1))
                return 1;

            return getOriginKey(map);
        }
    }

    /// <summary>
    /// Static scoring constants for this ruleset; no member of this file reads them.
    /// </summary>
    internal static class JudgementBemani
    {
        internal static int ScoreMax = 500000;
        internal static int Score300g = 320;
        internal static int ComboIntv = 100;
        internal static int ComboMulti = 100;
        internal static int ComboBonus = 384;
    }
}
