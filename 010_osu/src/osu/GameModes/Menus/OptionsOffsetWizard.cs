/*
 * Runs an offset calibration screen that plays one fixed beatmap's audio, plays a metronome tick
 * and pulses a centre sprite on each beat, and sends sprites sliding from right to left so that
 * they cross the centre on a beat. Up and Down change a local offset, which is written back to
 * ConfigManager.sOffset only in Dispose. Initialize must run before Update or Draw because it
 * creates the sprite manager, the line list and the text. Two checkboxes share state with Update:
 * half tick halves how often lines and ticks happen, and the second checkbox picks which beats
 * they land on.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.GameplayElements.Beatmaps;
using osu.Audio;
using osu.Graphics.UserInterface;
using osu.Input;
using osu.Configuration;

namespace osu.GameModes.Menus
{
    public class OptionsOffsetWizard : DrawableGameComponent
    {
        SpriteManager spriteManager;
        pText text;
        pCheckbox ticker;
        pSprite middle;

        /// <summary>
        /// Starts from the saved offset and is kept only here until the screen is disposed.
        /// </summary>
        int offset = ConfigManager.sOffset;

        /// <summary>
        /// Zero means the time a line takes to cross has not been computed yet. Update computes it
        /// on its first call.
        /// </summary>
        int totaltime = 0;
        bool tickerstate = false;

        bool halftick = false;

        int beatcount = 0;
        int dummycount = 0;

        /// <summary>
        /// Measured in pixels per beat. With linex 560, a line needs (560-320)/80 = 3 beats to
        /// reach the centre and (1120-640)/80 = 6 beats to cross the whole path.
        /// </summary>
        float velocity = 80F;
        static readonly int linex=560;

        List<pSprite> lines;

        internal OptionsOffsetWizard(Game game)
            :base(game)
        { }

        public override void Initialize()
        {
            // Dispose removes this handler, so the static event does not keep the screen alive.
            KeyboardHandler.OnKeyRepeat += GameBase_OnKeyRepeat;

            spriteManager = new SpriteManager();
            
            pAnimation leftGradient = new pAnimation(SkinManager.LoadAll(@"menu-back"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 480), 0.8F, true, new Color(255, 255, 255, 153));
            leftGradient.SetFramerateFromSkin();
            leftGradient.OriginPosition = new Vector2(0, 146);
            leftGradient.OnClick += back_OnClick;
            leftGradient.IsClickable = true;
            leftGradient.HoverEffect = new Transformation(TransformationType.Fade, 0.6F, 1, 0, 300);

            spriteManager.Add(leftGradient);

            pSprite background = new pSprite(SkinManager.Load(@"playfield"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.0f, true, new Color(25, 25, 25));
            spriteManager.Add(background);

            pText help = new pText(@"Use UP and DOWN keys to change offset. Offset will be updated on leaving this wizard.", 16, new Vector2(170, 360), new Vector2(300, 500), 0.8F, true, Color.White, false);
            spriteManager.Add(help);
			
			middle = new pSprite(SkinManager.Load(@"cursor"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(320, 240), 0.8F, true, Color.White);
			spriteManager.Add(middle);
			
			text = new pText(@"Music offset: " + offset.ToString(), 16, new Vector2(50, 50), 0.8F, true, Color.White);
			spriteManager.Add(text);
			
			ticker = new pCheckbox(spriteManager, @"Tick on other beat", new Vector2(50, 120), 0.8F, false);
			ticker.OnCheckChanged += ticker_OnCheckChanged;
			
			
			pCheckbox halfticker = new pCheckbox(spriteManager, @"Half tick", new Vector2(50, 100), 0.8F, false);
			
			halfticker.OnCheckChanged += halfticker_OnCheckChanged;
			
			// Stays hidden until half tick is checked, because it only matters then.
			ticker.Hide();
			
			BeatmapManager.Current = BeatmapManager.GetBeatmapBySetId(903);
			AudioEngine.LoadMp3(BeatmapManager.Current.AudioFilename, false);
			
			lines = new List<pSprite>();
			
			base.Initialize();
			
			// Runs after base.Initialize, once every sprite and the audio are set up.
			GameBase.LoadComplete();
        }

        static void back_OnClick(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
			AudioEngine.PlaySample(AudioEngine.s_MenuBack);
            GameBase.ChangeMode(Modes.Options);
        }

        void ticker_OnCheckChanged(object sender, bool state)
		{
			tickerstate = state;
		}
		
		void halfticker_OnCheckChanged(object sender, bool state)
		{
			halftick = state;
			if (state)
				ticker.Show();
			else
				ticker.Hide();
		}

		/// <summary>
		/// Key repeat means that holding Up or Down keeps changing the offset.
		/// </summary>
		void GameBase_OnKeyRepeat(object sender, Keys k, bool first)
		{
            if (k == Keys.Up) ChangeOffset(1);
			if (k == Keys.Down) ChangeOffset(-1);
			if (k == Keys.Escape) back_OnClick(sender, null);
		}

		void CreateLine()
		{
			pSprite s = new pSprite(
			    SkinManager.Load(@"cursor"),
			    FieldTypes.Window,
			    OriginTypes.Centre,
			    ClockTypes.Game,
			    new Vector2(linex, 240),
			    0.8F,
			    true,
			    Color.White
			);
			
			// Moves the sprite mirrored around the centre, from x 560 to x 80, over six beat
			// lengths.
			s.Transformations.Add(new Transformation(TransformationType.Movement, new Vector2(linex, 240), new Vector2(640 - linex, 240), GameBase.Time, GameBase.Time + totaltime));
			
			spriteManager.Add(s);
			
			lines.Add(s);
		}
		
		void ChangeOffset(int change)
		{
			offset += change;
            text.Text = @"Music offset: " + offset.ToString();
		}
		
		protected override void Dispose(bool disposing)
		{
			// Saves the offset here rather than on each key press.
			ConfigManager.sOffset = offset;

            KeyboardHandler.OnKeyRepeat -= GameBase_OnKeyRepeat;
            
            spriteManager.Dispose();
            base.Dispose(disposing);
        }

		public override void Update(GameTime gameTime)
		{
			// Starts the audio again if it was paused, so the beat clock keeps moving.
			if (AudioEngine.Paused) AudioEngine.Play();

			if (totaltime == 0)
				totaltime = (int)((2 * linex - 640) / velocity * AudioEngine.beatLength);
			
			// Audio time measured from the first beat. A larger offset moves beats earlier.
			int curbeatpos = (int)(AudioEngine.Time - AudioEngine.beatOffset + offset);
			
			// Three beat lengths of lead time, so a line spawns three beats before it reaches the
			// centre.
			int dummycount2 = (int)((linex - 320) / velocity * AudioEngine.beatLength);
			int dummycount3 = (int)(((curbeatpos + dummycount2)) / AudioEngine.beatLength);
			int dcount = dummycount3;
			
			// Without half tick, a line spawns each time the look-ahead beat index grows. Starting
			// from zero with half tick on, the second checkbox off spawns at indexes 2, 4, 6 and
			// so on, and on spawns at 1, 3, 5 and so on.
			if (dcount > dummycount + ((halftick && !tickerstate) ? 1 : 0))
			{
				dummycount = dummycount3 + (((halftick && tickerstate)) ? 1 : 0);
				CreateLine();
			}
			
			int curbeat = (int)(curbeatpos / AudioEngine.beatLength);

			// The parity rule is the reverse of the line rule. Starting from zero with half tick
			// on, the second checkbox on ticks at beats 2, 4 and so on, and off ticks at 1, 3 and
			// so on.
			if (curbeat > beatcount + ((halftick && tickerstate) ? 1 : 0))
			{
				beatcount = curbeat + ((halftick && !tickerstate) ? 1 : 0);
				AudioEngine.PlaySample(AudioEngine.s_MetronomeLow);

				middle.Transformations.Add(new Transformation(TransformationType.Scale, 1, 1.2F, GameBase.Time, GameBase.Time + 150));
				
				pSprite p = new pSprite(SkinManager.Load(@"cursor"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(320, 240), 0.8F, true, Color.White);

				p.Transformations.Add(new Transformation(TransformationType.Scale, 1, 3, GameBase.Time, GameBase.Time + 400));
				p.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, GameBase.Time, GameBase.Time + 400));

				// Moves the faded sprite away at once, when its 400 ms fade ends.
				p.Transformations.Add(new Transformation(new Vector2(320, 240), new Vector2(0, 240), GameBase.Time + 400, GameBase.Time + 400));

				spriteManager.Add(p);
			}
			
			for (int i = 0; i < lines.Count; i++)
			{
				// Lines that reach x 80 have finished their path and are removed from both the
				// sprite manager and the list.
				if (lines[i].CurrentPosition.X <= 640 - linex)
				{
					spriteManager.Remove(lines[i]);
					lines.RemoveAt(i);
				}
			}
			
			base.Update(gameTime);
		}

		public override void Draw(GameTime gameTime)
		{
			spriteManager.Draw();

			base.Draw(gameTime);
		}
	}
}
