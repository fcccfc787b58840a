/*
 * Runs a timing calibration screen. Update turns song time into half-beat counts and spawns a tick
 * sprite two beats ahead, so that it slides into the centre marker on the same half-beat where the
 * metronome sounds and the marker flashes. Activate picks which half-beats count under the three
 * checkboxes, whose handlers share the clearall, linecreated and stopticking flags to fade old
 * ticks and mute the metronome until the new pattern lines up. Initialize saves the playing
 * beatmap and then loads a fixed reference beatmap or starts its download; Dispose unhooks input
 * and restores the saved one.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.GameModes.Select;
using osu.Graphics.Notifications;
using osu.GameplayElements.Beatmaps;
using osu_common;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.GameplayElements.Scoring;
using osu.Input.Handlers;
using osu_common.Helpers;
using osu.Online;
using osu.Graphics.UserInterface;
using osu.Configuration;
using osu.Helpers;
using osu.Input;
using Zallevan.Engine.Graphics.Font;

namespace osu.GameModes.Options
{
    public class OptionsOffsetWizard : DrawableGameComponent
    {
        SpriteManager spriteManager;

        pText text;
        pCheckbox tickonotherbeat;
        pSprite middle;
        List<pSprite> lines;
        const float velocity = 120f;
        /// <summary>
        /// Travel time of one tick in milliseconds, set once to four beats; a tick passes the
        /// centre marker at half of it.
        /// </summary>
        int totaltime;
        pSprite bg;
        /// <summary>
        /// Set by the checkbox handlers and by a restart after pause; Update then fades every live
        /// tick and resets it.
        /// </summary>
        bool clearall;
        /// <summary>
        /// Mutes the metronome after a pattern change until one beat after the first new tick is
        /// made.
        /// </summary>
        bool stopticking;
        bool linecreated;
        /// <summary>
        /// Start x of each tick; ticks end at x 80, so their midpoint is the centre marker at x
        /// 320.
        /// </summary>
        const int linex = 560;
        /// <summary>
        /// Song time, less beatOffset, when the first tick after a reset was made.
        /// </summary>
        int linecreationtime;
        /// <summary>
        /// Last half-beat index reached by song time; dummycount is the same index taken timebefore
        /// later, so a tick made for index n is heard when beatcount reaches n.
        /// </summary>
        int beatcount;
        int dummycount;
        pCheckbox doubleticker;
        pCheckbox halfticker;
        /// <summary>
        /// Lead of two beats between making a tick and its arrival at the centre, matching
        /// totaltime / 2.
        /// </summary>
        int timebefore;
        double halfbeatlength;
        /// <summary>
        /// Handed from the download callback to Update, which runs the import once and clears it.
        /// </summary>
        static bool DownloadComplete;
        /// <summary>
        /// Set once the set has been downloaded in this run, so that the wizard the import starts again does not
        /// fetch it again when it holds no file of the tutorial's checksum.
        /// </summary>
        static bool Downloaded;

        /// <summary>
        /// Beatmap playing on entry, restored in Dispose.
        /// </summary>
        Beatmap OriginalBeatmap;

        internal OptionsOffsetWizard(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            KeyboardHandler.OnKeyRepeat += GameBase_OnKeyRepeat;
            MouseManager.OnMouseWheelDown += MouseHandler_OnMouseWheelDown;
            MouseManager.OnMouseWheelUp += MouseHandler_OnMouseWheelUp;
            BeatmapManager.NewBeatmapInfo += BeatmapManager_NewBeatmapInfo;

            spriteManager = new SpriteManager();

            pAnimation back = new pAnimation(SkinManager.LoadAll(@"menu-back"), FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 480), 0.8f, true, new Color(255, 255, 255, 153));
            back.SetFramerateFromSkin();
            back.OriginPosition = new Vector2(0, 146);
            back.OnClick += back_OnClick;
            back.IsClickable = true;
            back.HoverEffect = new Transformation(TransformationType.Fade, 0.6f, 1, 0, 300);
            spriteManager.Add(back);

            bg = new pSprite(SkinManager.Load(@"playfield"), FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0, true, new Color(25, 25, 25));
            spriteManager.Add(bg);

            pText t = new pText("Use UP and DOWN keys or mousewheel to change the offset.\nUniversal Offset will be updated on leaving this wizard.", 16, new Vector2(320, 400), new Vector2(400, 0), 0.8f, true, Color.White, false);
            t.TextAlignment = TextAlignment.Centre;
            t.OriginType = OriginTypes.TopCentre;
            spriteManager.Add(t);

            middle = new pSprite(SkinManager.Load(@"options-offset-tick"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, new Vector2(320, 240), 0.8f, true, Color.White);
            middle.UseVectorScale = true;
            middle.VectorScale = new Vector2(0.1f, 2);
            spriteManager.Add(middle);

            text = new pText(@"Universal Offset:", 30, new Vector2(50, 20), 0.8f, true, Color.White);
            spriteManager.Add(text);

            // Reassigns text, so from here on the field holds the number display that ChangeOffset
            // updates, not the label.
            text = new pText(ConfigManager.sOffset.ToString(), 30, new Vector2(250, 20), 0.8f, true, Color.YellowGreen);
            text.TextBold = true;
            spriteManager.Add(text);

            tickonotherbeat = new pCheckbox(spriteManager, "Tick on other beat", new Vector2(50, 80), 0.8f, false);
            tickonotherbeat.OnCheckChanged += tickonotherbeat_OnCheckChanged;

            halfticker = new pCheckbox(spriteManager, "Half tick", new Vector2(50, 60), 0.8f, false);
            halfticker.OnCheckChanged += halfticker_OnCheckChanged;

            doubleticker = new pCheckbox(spriteManager, "Double tick", new Vector2(150, 60), 0.8f, false);
            doubleticker.OnCheckChanged += doubleticker_OnCheckChanged;

            // Tick on other beat only applies with Half tick, so it starts hidden.
            tickonotherbeat.Hide();

            // Saved before Current is switched, so Dispose can go back to it.
            OriginalBeatmap = BeatmapManager.Current;

            Beatmap attempt = BeatmapManager.GetBeatmapByChecksum("3c8b50ebd781978beb39160c6aaf148c");
            if (attempt != null)
            {
                BeatmapManager.Current = attempt;
                AudioEngine.LoadAudio(BeatmapManager.Current, false, false);
            }
            else if (!Downloaded)
            {
                OsuDirectDownload req = new OsuDirectDownload(3756, "tutorial.osz", "osu! tutorial", false, 0);
                
                // onFinish is hooked and the message shown only when the download actually
                // started; otherwise the current beatmap keeps playing.
                if (OsuDirect.StartDownload(req))
                {
                    req.onFinish += request_onFinish;
                    NotificationManager.ShowMessageMassive("It is recommended you have the official osu! tutorial to run this wizard.\nThis will now be downloaded.", 4000); 
                }
            }

            lines = new List<pSprite>();

            base.Initialize();
            GameBase.LoadComplete();
        }

        void request_onFinish(bool succeeded)
        {
            if (succeeded)
                DownloadComplete = Downloaded = true;
        }

        void BeatmapManager_NewBeatmapInfo(object sender, EventArgs e)
        {
            GameBase.ChangeMode(GameBase.Mode, true);
        }

        bool MouseHandler_OnMouseWheelUp(object sender, EventArgs e)
        {
            ChangeOffset(1);
            return true;
        }

        /// <summary>
        /// Writes the setting at once on every step and flashes the number so each change is
        /// visible.
        /// </summary>
        void ChangeOffset(int amount)
        {
            ConfigManager.sOffset += amount;
            text.Text = ConfigManager.sOffset.ToString();
            text.FlashColour(Color.White, 200);
        }

        bool MouseHandler_OnMouseWheelDown(object sender, EventArgs e)
        {
            ChangeOffset(-1);
            return true;
        }

        /// <summary>
        /// Also reached from Escape in the key handler, with a null argument.
        /// </summary>
        static void back_OnClick(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuBack);

            GameBase.ChangeMode(OsuModes.Options);
        }

        /// <summary>
        /// Half and Double are exclusive: turning Half on clears Double without raising its event.
        /// Every pattern change fades the old ticks, lets the next tick record a new start time,
        /// and mutes the metronome until the new ticks arrive.
        /// </summary>
        void halfticker_OnCheckChanged(object sender, bool state)
        {
            if (state)
            {
                tickonotherbeat.Show();
                doubleticker.SetStatusQuietly(false);
            }
            else
                tickonotherbeat.Hide();
            clearall = true;
            linecreated = false;
            stopticking = true;
        }

        void tickonotherbeat_OnCheckChanged(object sender, bool state)
        {
            clearall = true;
            linecreated = false;
            stopticking = true;
        }

        /// <summary>
        /// Always clears Half and hides its option, whether Double was turned on or off.
        /// </summary>
        void doubleticker_OnCheckChanged(object sender, bool state)
        {
            halfticker.SetStatusQuietly(false);
            tickonotherbeat.Hide();
            clearall = true;
            linecreated = false;
            stopticking = true;
        }


        /// <summary>
        /// Fires for the first press and for each repeat while held; Shift makes each step 5
        /// instead of 1.
        /// </summary>
        bool GameBase_OnKeyRepeat(object sender, Microsoft.Xna.Framework.Input.Keys k, bool first)
        {
            switch (k)
            {
                case Keys.Up:
                    if (KeyboardHandler.ShiftPressed)
                        ChangeOffset(5);
                    else
                        ChangeOffset(1);

                    break;
                case Keys.Escape:
                    back_OnClick(sender, null);
                    break;
                case Keys.Down:
                    if (KeyboardHandler.ShiftPressed)
                        ChangeOffset(-5);
                    else
                        ChangeOffset(-1);

                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Only the first tick after a reset stores linecreationtime, which Update uses to end the
        /// mute.
        /// </summary>
        void CreateLine()
        {
            pSprite line = new pSprite(SkinManager.Load(@"options-offset-tick"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, new Vector2(linex, 240f), 0.8f, true, Color.White);
            line.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, GameBase.Time, GameBase.Time + 300));
            line.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, GameBase.Time + totaltime - 300, GameBase.Time + totaltime));
            // Moves from x 560 to x 80 over totaltime, crossing the centre marker at x 320
            // halfway.
            line.Transformations.Add(new Transformation(TransformationType.Movement, new Vector2(linex, 240f), new Vector2(80f, 240f), GameBase.Time, GameBase.Time + totaltime));
            line.UseVectorScale = true;
            line.VectorScale = new Vector2(0.3f, 1);
            // At the halfway point the tick widens to full width and shrinks back to 0.3 within
            // 100 ms, a pulse as it meets the marker.
            line.Transformations.Add(new Transformation(TransformationType.VectorScale, new Vector2(1f, 1f), new Vector2(0.3f, 1), GameBase.Time + totaltime / 2, GameBase.Time + totaltime / 2 + 100));
            spriteManager.Add(line);
            lines.Add(line);

            if (!linecreated)
            {
                linecreated = true;
                linecreationtime = (int)(AudioEngine.Time - AudioEngine.beatOffset);
            }
        }

        /// <summary>
        /// The event handlers are static, so they must be removed here or they would keep calling
        /// into this disposed wizard.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            KeyboardHandler.OnKeyRepeat -= GameBase_OnKeyRepeat;
            MouseManager.OnMouseWheelDown -= MouseHandler_OnMouseWheelDown;
            MouseManager.OnMouseWheelUp -= MouseHandler_OnMouseWheelUp;
            BeatmapManager.NewBeatmapInfo -= BeatmapManager_NewBeatmapInfo;

            if (OriginalBeatmap != null)
            {
                BeatmapManager.Current = OriginalBeatmap;
                AudioEngine.LoadAudioForPreview(BeatmapManager.Current, true, false);
            }

            spriteManager.Dispose();
            base.Dispose(disposing);
        }

        public override void Update()
        {
            if (DownloadComplete)
            {
                BeatmapImport.ForceRun();
                DownloadComplete = false;
            }

            // After a pause, playback restarts and both counters return to 0, so counting starts
            // again from the current song time.
            if (AudioEngine.Paused)
            {
                AudioEngine.Play();
                beatcount = 0;
                dummycount = 0;
                clearall = true;
            }

            // totaltime, timebefore and halfbeatlength are computed once from the beat length,
            // then kept; each stays at zero and is retried while the beat length is zero.
            if (totaltime == 0)
                totaltime = (int)(4 * AudioEngine.beatLength);

            if (timebefore == 0)
                timebefore = (int)(2 * AudioEngine.beatLength);

            if (halfbeatlength == 0)
                halfbeatlength = AudioEngine.beatLength / 2;

            double M = AudioEngine.Time - AudioEngine.beatOffset;

            // Example with beatLength 500: timebefore 1000 and halfbeatlength 250, so at M 0 the
            // index is 4 and a tick is made; at M 1000 beatcount reaches 4 as that tick reaches
            // the centre.
            int currentDummycount = (int)((M + timebefore) / halfbeatlength);

            if (currentDummycount > dummycount)
            {
                dummycount = currentDummycount;
                if (Activate(dummycount))
                    CreateLine();
            }

            int currentBeatcount = (int)(M / halfbeatlength);

            if (currentBeatcount > beatcount)
            {
                beatcount = currentBeatcount;

                // With ticking muted, the mute ends on the first half-beat at least one beat
                // (timebefore / 2) after the new pattern's first tick was made.
                if (linecreated && !stopticking)
                {
                    if (Activate(beatcount))
                    {
                        AudioEngine.PlaySample(AudioEngine.s_MetronomeLow, false);
                        middle.Transformations.Add(new Transformation(Color.White, Color.Black, GameBase.Time, GameBase.Time + 80));
                    }
                }
                else if (linecreated && M > linecreationtime + timebefore / 2)
                    stopticking = false;
            }

            for (int i = 0; i < lines.Count; i++)
            {
                // A tick that has reached x 80 has finished its path and is dropped from both the
                // sprite manager and the list.
                if (lines[i].CurrentPosition.X <= 80f)
                {
                    spriteManager.Remove(lines[i]);
                    lines.RemoveAt(i);
                }
            }

            if (clearall)
            {
                // Faded ticks stay in the list and keep moving until they reach x 80.
                lines.ForEach(delegate(pSprite l)
                {
                    l.FadeOut(300);
                    l.AlwaysDraw = false;
                });

                clearall = false;
            }

            base.Update();
        }

        /// <summary>
        /// a is the spacing in half-beats: 2 ticks each beat, 1 each half-beat with Double, 4 every
        /// second beat with Half. b is 2 only with Half plus other beat, moving ticks to the other
        /// beat; for example count 6 matches then, since 6 % 4 is 2.
        /// </summary>
        bool Activate(int count)
        {
            int a = 2;
            if (doubleticker.Checked)
                a = 1;
            else if (halfticker.Checked)
                a = 4;

            int b = 0;
            if (halfticker.Checked && tickonotherbeat.Checked)
                b = 2;

            return count % a == b;
        }

        public override void Draw()
        {
            spriteManager.Draw();
            base.Draw();
        }
    }
}
