/*
 * Draws the level's background either as one full-picture layer or as several separately updated
 * parallax layers, depending on the configured background mode. The shared theme in
 * FloppyBord.CurrentBackgroundTheme is set from the configured time-of-day mode, or rolled at
 * random when that mode is none of the fixed choices. ApplyThemeAndMode then loads the textures
 * for that theme into every layer and shows either the single layer or the parallax set, so both
 * sets are always ready to switch. Reset and Update pass straight through to the layers.
 */
using Microsoft.Xna.Framework;
using osu;
using osu.Configuration;
using osu.Graphics.Primitives;
using osu.Graphics.Sprites;
using osu_common.Bancho;

namespace FloppyBord
{
    internal class LevelBackground
    {
        /// <summary>
        /// Single full background shown when parallax mode is off.
        /// </summary>
        private readonly RepeatingBackgroundLayer faithfulBackground;

        /// <summary>
        /// Parallax layers; stars appear only at night and the sun only at sunset.
        /// </summary>
        private readonly RepeatingBackgroundLayer skyLayer;
        private readonly RepeatingBackgroundLayer starsLayer;
        private readonly StaticBackgroundSprite sunLayer;
        private readonly RepeatingBackgroundLayer cloudsLayer;
        private readonly RepeatingBackgroundLayer buildingsLayer;
        private readonly RepeatingBackgroundLayer grassLayer;

        public LevelBackground()
        {
            // The second and third constructor values differ per layer; the faithful and sky
            // layers share the same pair.
            faithfulBackground = new RepeatingBackgroundLayer(
                "floppybord-background-day",
                0.10f,
                0);

            skyLayer = new RepeatingBackgroundLayer(
                "floppybord-background-day-sky",
                0.10f,
                0);

            starsLayer = new RepeatingBackgroundLayer(
                "floppybord-background-night-stars",
                0.105f,
                8);

            // The sun is a fixed sprite centred horizontally at the top of the window rather than
            // a repeating strip.
            sunLayer = new StaticBackgroundSprite(
                "floppybord-background-sunset-sun",
                0.105f,
                new Vector2(GameBase.WindowWidthScaled / 2, 0f));

            cloudsLayer = new RepeatingBackgroundLayer(
                "floppybord-background-day-clouds",
                0.11f,
                20);

            buildingsLayer = new RepeatingBackgroundLayer(
                "floppybord-background-day-buildings",
                0.12f,
                30);

            grassLayer = new RepeatingBackgroundLayer(
                "floppybord-background-day-grass",
                0.13f,
                60);

            // Textures and visibility must be applied here, since the constructor only loads the
            // day textures.
            ApplyThemeAndMode();
        }

        /// <summary>
        /// A fixed time-of-day setting picks its theme directly; any other setting rolls one,
        /// giving 40% day, 40% night, 10% sunset and 10% NES, so a roll of 0.85 gives sunset.
        /// </summary>
        public void RandomizeTheme()
        {
            // Writes the static theme on FloppyBord, so every reader of CurrentBackgroundTheme
            // sees the change.
            switch (ConfigManager.sCurrentFloppyBordTimeOfDayMode)
            {
                case FloppyBord.TimeOfDayMode.Day:
                    FloppyBord.CurrentBackgroundTheme = FloppyBord.BackgroundTheme.Day;
                    break;
                case FloppyBord.TimeOfDayMode.Night:
                    FloppyBord.CurrentBackgroundTheme = FloppyBord.BackgroundTheme.Night;
                    break;
                case FloppyBord.TimeOfDayMode.Sunset:
                    FloppyBord.CurrentBackgroundTheme = FloppyBord.BackgroundTheme.Sunset;
                    break;
                case FloppyBord.TimeOfDayMode.Nes:
                    FloppyBord.CurrentBackgroundTheme = FloppyBord.BackgroundTheme.Nes;
                    break;
                default:
                    double roll = osu.Helpers.RNG.NextDouble();
                    if (roll < 0.40)
                        FloppyBord.CurrentBackgroundTheme = FloppyBord.BackgroundTheme.Day;
                    else if (roll < 0.80)
                        FloppyBord.CurrentBackgroundTheme = FloppyBord.BackgroundTheme.Night;
                    else if (roll < 0.90)
                        FloppyBord.CurrentBackgroundTheme = FloppyBord.BackgroundTheme.Sunset;
                    else
                        FloppyBord.CurrentBackgroundTheme = FloppyBord.BackgroundTheme.Nes;
                    break;
            }

            ApplyThemeAndMode();
        }

        /// <summary>
        /// Same mapping as RandomizeTheme but with no random branch, so in random mode the current
        /// theme stays and only textures and visibility are reapplied.
        /// </summary>
        public void RefreshAppearance()
        {
            switch (ConfigManager.sCurrentFloppyBordTimeOfDayMode)
            {
                case FloppyBord.TimeOfDayMode.Day:
                    FloppyBord.CurrentBackgroundTheme = FloppyBord.BackgroundTheme.Day;
                    break;
                case FloppyBord.TimeOfDayMode.Night:
                    FloppyBord.CurrentBackgroundTheme = FloppyBord.BackgroundTheme.Night;
                    break;
                case FloppyBord.TimeOfDayMode.Sunset:
                    FloppyBord.CurrentBackgroundTheme = FloppyBord.BackgroundTheme.Sunset;
                    break;
                case FloppyBord.TimeOfDayMode.Nes:
                    FloppyBord.CurrentBackgroundTheme = FloppyBord.BackgroundTheme.Nes;
                    break;
            }

            ApplyThemeAndMode();
        }

        public void Reset()
        {
            faithfulBackground.Reset();
            skyLayer.Reset();
            starsLayer.Reset();
            sunLayer.Reset();
            cloudsLayer.Reset();
            buildingsLayer.Reset();
            grassLayer.Reset();
        }

        /// <summary>
        /// Hidden layers are not updated.
        /// </summary>
        public void Update()
        {
            // Parallax mode updates every layer; otherwise only the faithful background.
            if (ConfigManager.sCurrentFloppyBordBackgroundMode == FloppyBord.BackgroundMode.Parallax)
            {
                skyLayer.Update();
                starsLayer.Update();
                sunLayer.Update();
                cloudsLayer.Update();
                buildingsLayer.Update();
                grassLayer.Update();
            }
            else
            {
                faithfulBackground.Update();
            }
        }

        /// <summary>
        /// Sets every layer's texture for the current theme and shows the faithful layer or the
        /// parallax set, never both.
        /// </summary>
        private void ApplyThemeAndMode()
        {
            bool parallaxMode =
                ConfigManager.sCurrentFloppyBordBackgroundMode == FloppyBord.BackgroundMode.Parallax;

            // NES returns early and keeps stars and sun hidden even in parallax mode.
            if (FloppyBord.CurrentBackgroundTheme == FloppyBord.BackgroundTheme.Nes)
            {
                faithfulBackground.SetTexture("floppybord-background-nes");

                skyLayer.SetTexture("floppybord-background-nes-sky");
                cloudsLayer.SetTexture("floppybord-background-nes-clouds");
                buildingsLayer.SetTexture("floppybord-background-nes-buildings");
                grassLayer.SetTexture("floppybord-background-nes-grass");

                // Stars and sun always get a texture so the layers hold a valid one even while
                // hidden.
                starsLayer.SetTexture("floppybord-background-night-stars");
                sunLayer.SetTexture("floppybord-background-sunset-sun");

                faithfulBackground.SetVisible(!parallaxMode);

                skyLayer.SetVisible(parallaxMode);
                starsLayer.SetVisible(false);
                sunLayer.SetVisible(false);
                cloudsLayer.SetVisible(parallaxMode);
                buildingsLayer.SetVisible(parallaxMode);
                grassLayer.SetVisible(parallaxMode);
                return;
            }

            // Sunset is the only theme that shows the sun layer.
            if (FloppyBord.CurrentBackgroundTheme == FloppyBord.BackgroundTheme.Sunset)
            {
                faithfulBackground.SetTexture("floppybord-background-sunset");

                skyLayer.SetTexture("floppybord-background-sunset-sky");
                cloudsLayer.SetTexture("floppybord-background-sunset-clouds");
                buildingsLayer.SetTexture("floppybord-background-sunset-buildings");
                grassLayer.SetTexture("floppybord-background-sunset-grass");
                sunLayer.SetTexture("floppybord-background-sunset-sun");

                starsLayer.SetTexture("floppybord-background-night-stars");

                faithfulBackground.SetVisible(!parallaxMode);

                skyLayer.SetVisible(parallaxMode);
                starsLayer.SetVisible(false);
                sunLayer.SetVisible(parallaxMode);
                cloudsLayer.SetVisible(parallaxMode);
                buildingsLayer.SetVisible(parallaxMode);
                grassLayer.SetVisible(parallaxMode);
            }
            else
            {
                // Only day and night reach here, so any theme other than Day picks the night
                // textures.
                string suffix = FloppyBord.CurrentBackgroundTheme == FloppyBord.BackgroundTheme.Day ? "day" : "night";
                bool isNight = FloppyBord.CurrentBackgroundTheme == FloppyBord.BackgroundTheme.Night;

                faithfulBackground.SetTexture("floppybord-background-" + suffix);

                skyLayer.SetTexture("floppybord-background-" + suffix + "-sky");
                cloudsLayer.SetTexture("floppybord-background-" + suffix + "-clouds");
                buildingsLayer.SetTexture("floppybord-background-" + suffix + "-buildings");
                grassLayer.SetTexture("floppybord-background-" + suffix + "-grass");

                starsLayer.SetTexture("floppybord-background-night-stars");
                sunLayer.SetTexture("floppybord-background-sunset-sun");

                faithfulBackground.SetVisible(!parallaxMode);

                skyLayer.SetVisible(parallaxMode);
                // Stars show only in parallax mode on a night theme.
                starsLayer.SetVisible(parallaxMode && isNight);
                sunLayer.SetVisible(false);

                cloudsLayer.SetVisible(parallaxMode);
                buildingsLayer.SetVisible(parallaxMode);
                grassLayer.SetVisible(parallaxMode);
            }
        }
    }
}
