/*
 * Lays out the audio options page: a volume heading, sliders for master, music and effect volume,
 * an offset slider with a live millisecond readout, and a button that opens the offset wizard.
 * InitializeTab builds every sprite once, moving a vertical position down as it goes. Update then
 * copies the slider values into AudioEngine and ConfigManager on each frame while no screen fade
 * is running, so the sliders act as the live source of these settings.
 */
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using osu.Localisation;
using osu.Audio;
using osu.Configuration;
using osu.Input;
using System;
namespace osu.GameModes.Options.Tabs
{
    /// <summary>
    /// Options tab for audio-related settings.
    /// </summary>
    public class AudioTab : OptionsTab
    {
        public AudioTab(Game game)
            : base(game) { }

        public override string Name { get { return LocalisationManager.GetString(OsuString.Options_TabAudio); } }

        public override void InitializeTab()
        {
            // pos is the y coordinate of the next row and spacing is the gap to the following one.
            // Both change partway down, so the rows land at 90, 112, 137, 162, 267, 292, 327 and
            // 362.
            int pos = 90;
            int spacing = 30;

            pText labelVolume = new pText(LocalisationManager.GetString(OsuString.Options_Audio_Volume), 24, new Vector2(340, pos), Vector2.Zero, 1, true, Color.White, true);
            labelVolume.OriginType = OriginTypes.Centre;
            SpriteManager.Add(labelVolume);

            // The first step is 22 rather than 30, so the master row sits 22 units below the
            // heading.
            pos += spacing - 8;
            spacing = 25;
            // labelVolume is reused for every label. Each sprite is added to SpriteManager before
            // the variable is reassigned, so the earlier labels stay on screen.
            labelVolume = new pText(LocalisationManager.GetString(OsuString.Options_Audio_Master), 20, new Vector2(230, pos), Vector2.Zero, 1, true, Color.White, true);
            labelVolume.OriginType = OriginTypes.Centre;
            SpriteManager.Add(labelVolume);

            // Each volume slider runs from 0 to 100 and starts at the engine's current value. Its
            // label is centred at x 230 and the slider begins at x 280.
            masterVolume = new pSliderBar(SpriteManager, 0, 100, AudioEngine.VolumeUniversal, new Vector2(280, pos), 180);

            pos += spacing;
            labelVolume = new pText(LocalisationManager.GetString(OsuString.Options_Audio_Music), 20, new Vector2(230, pos), Vector2.Zero, 1, true, Color.White, true);
            labelVolume.OriginType = OriginTypes.Centre;
            SpriteManager.Add(labelVolume);

            musicVolume = new pSliderBar(SpriteManager, 0, 100, AudioEngine.VolumeMusic, new Vector2(280, pos), 180);

            pos += spacing;
            labelVolume = new pText(LocalisationManager.GetString(OsuString.Options_Audio_Effect), 20, new Vector2(230, pos), Vector2.Zero, 1, true, Color.White, true);
            labelVolume.OriginType = OriginTypes.Centre;
            SpriteManager.Add(labelVolume);

            spacing = 35;
            effectVolume = new pSliderBar(SpriteManager, 0, 100, AudioEngine.VolumeEffect, new Vector2(280, pos), 180);

            // Since spacing is now 35, this jumps 105 units from the effect row, leaving a gap
            // before the offset section.
            pos += spacing * 3;
            labelVolume = new pText(LocalisationManager.GetString(OsuString.Options_Audio_Offset), 20, new Vector2(340, pos), Vector2.Zero, 1, true, Color.White, true);
            labelVolume.OriginType = OriginTypes.Centre;
            SpriteManager.Add(labelVolume);

            pos += 25;
            labelVolume = new pText(LocalisationManager.GetString(OsuString.Options_Audio_Offset_Description), 12, new Vector2(340, pos), Vector2.Zero, 1, true, Color.White, true);
            labelVolume.OriginType = OriginTypes.Centre;
            SpriteManager.Add(labelVolume);

            pos += spacing;
            // The offset runs from -300 to 300 and starts from the stored value. KeyboardControl
            // and the handler make the readout follow every change.
            audioOffset = new pSliderBar(SpriteManager, -300, 300, ConfigManager.sOffset, new Vector2(180, pos), 200);
            audioOffset.KeyboardControl = true;
            audioOffset.ValueChanged += audioOffset_ValueChanged;

            audioOffsetText = new pText(String.Empty, 20, new Vector2(440, pos), Vector2.Zero, 1, true, Color.White, true);
            audioOffsetText.OriginType = OriginTypes.Centre;
            SpriteManager.Add(audioOffsetText);

            // Called once by hand so the readout shows the starting offset instead of the empty
            // text it was created with. The handler ignores both arguments, so null is accepted.
            audioOffset_ValueChanged(null, null);

            pos += spacing;
            pButton w = new pButton(LocalisationManager.GetString(OsuString.Options_Audio_OffsetWizard), new Vector2(230, pos), new Vector2(180, 30), 1f, Color.Orchid, delegate (object sender, EventArgs e)
            {
                GameBase.ChangeMode(OsuModes.OptionsOffsetWizard, false);
            });

            SpriteManager.Add(w.SpriteCollection);
        }

        void audioOffset_ValueChanged(object sender, EventArgs e)
        {
            // The cast truncates toward zero, so 12.7 shows as "12ms" and -12.7 as "-12ms".
            audioOffsetText.Text = ((int)audioOffset.current).ToString() + "ms";
        }

        public override void Update(GameTime gameTime)
        {
            // The sliders are not read while a fade is in progress, so the engine and config keep
            // their values.
            if (GameBase.FadeState != FadeStates.Idle)
                return;

            // This runs on every idle frame whether or not a slider moved. The offset uses the
            // same int truncation as the readout, so the stored value matches what is displayed.
            AudioEngine.SetVolumeUniversal((int)masterVolume.current);
            AudioEngine.SetVolumeEffect((int)effectVolume.current);
            AudioEngine.SetVolumeMusic((int)musicVolume.current);

            ConfigManager.sOffset = (int)audioOffset.current;
        }

        pSliderBar audioOffset;
        pText audioOffsetText;

        pSliderBar effectVolume;
        pSliderBar masterVolume;
        pSliderBar musicVolume;
    }
}
