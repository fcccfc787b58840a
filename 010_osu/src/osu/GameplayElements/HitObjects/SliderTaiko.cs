/*
 * Taiko drumroll built on the slider: a straight horizontal bar at the start position, scored by
 * counting clicks while a button is held during its span. UpdateCalculations builds the sprites
 * once and derives EndTime from length, repeats, tick rate and beat length. GetScorePoints counts
 * hits, updates the on-screen counter and raises prevHits, which Update decays into a smoothed
 * value that tints the bar from yellow toward red. CheckEnd awards Hit300 only when the count
 * beats one hit per 800 ms.
 */
using osu.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

using osu.Graphics.Primitives;
using osu.Graphics.Sprites;
using osu.GameModes.Play;
using osu.Graphics.Skinning;
using osu.GameplayElements.Beatmaps;
using osu.GameModes.Play.Components;
using System;
using osu.Audio;

namespace osu.GameplayElements.HitObjects
{
    public class SliderTaiko : Slider
    {
        /// <summary>
        /// Registered hits; shown by counter and compared against the duration in CheckEnd.
        /// </summary>
        int hitCount;
        /// <summary>
        /// Rises by 2 per hit and falls by 0.2 per 60 fps frame, never below 0.
        /// </summary>
        float prevHits;
        /// <summary>
        /// Climbs 0.4 per frame toward prevHits but drops to it at once, so the tint builds up
        /// gradually and fades back instantly.
        /// </summary>
        float prevHitsSmooth;
        /// <summary>
        /// 1 at rest, 0 once prevHitsSmooth reaches 10; scales the green and blue channels of the
        /// tint.
        /// </summary>
        float hitrate;

        pSprite taikoMiddle;
        pSprite taikoEnd;

        pSpriteText counter;

        internal override bool StartIsHit { get { return true; } }

        /// <summary>
        /// The roll never moves, so it ends where it starts.
        /// </summary>
        internal override Vector2 EndPosition { get { return Position; }
        }

        /// <summary>
        /// Both getter and setter pin the combo number to -1.
        /// </summary>
        internal override int ComboNumber { get { return -1; } set { base.ComboNumber = -1; } }

        public SliderTaiko(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, CurveTypes curveType)
            : base(startPosition, startTime, newCombo, soundType, curveType)
        { }

        /// <summary>
        /// Position and radius are ignored: any time inside [StartTime, EndTime] counts while not
        /// yet hit.
        /// </summary>
        internal override bool HitTest(Vector2 testPosition, bool hittableRangeOnly, float radius)
        {
            return (StartTime <= AudioEngine.Time && EndTime >= AudioEngine.Time) && !IsHit;
        }

        internal override int HitStart()
        {
            return 0;
        }

        /// <summary>
        /// The passed colour is discarded; the roll is always this yellow.
        /// </summary>
        internal override void SetColour(Color color)
        {
            base.SetColour(new Color(252,184,6));
        }

        /// <summary>
        /// Integer division sets the bar: a 2000 ms roll gives 2, so 3 hits are needed for Hit300.
        /// </summary>
        internal override IncreaseScoreType CheckEnd()
        {
            IsHit = true;

            if (hitCount > (EndTime - StartTime) / 800)
                return IncreaseScoreType.Hit300;

            return IncreaseScoreType.Ignore;
        }
        

        internal override void Draw()
        {
        }

        internal override void Update()
        {
            // Runs at a fixed 60 steps per second so the decay rates are frame-rate independent.
            // Example: prevHitsSmooth 5 gives hitrate 0.5 and colour (252, 92, 3).
            if (GameBase.SixtyFramesPerSecondFrame)
            {
                if (prevHitsSmooth < prevHits)
                    prevHitsSmooth += 0.4f;
                else
                    prevHitsSmooth = prevHits;

                hitrate = Math.Max(0, (1 - prevHitsSmooth / 10));

                Color newColour = new Color(252, (byte)(184 * hitrate), (byte)(6 * hitrate));

                // Recolours the start circle and bar only when the tint actually changed.
                if (Colour != newColour)
                {
                    sliderStartCircle.SetColour(newColour);

                    Colour = newColour;

                    taikoMiddle.StartColour = newColour;
                    taikoEnd.StartColour = newColour;

                    Console.WriteLine(hitrate);
                }

                prevHits = Math.Max(0, prevHits - 0.2f);
            }

            base.Update();
        }

        internal override void Shake()
        {
        }

        internal override void UpdateCalculations(bool force)
        {
            // taikoMiddle doubles as the built flag; without force the sprites are created once.
            if (!force && taikoMiddle != null)
                return;

            // The start circle takes the slider's own sound when additions are unified, otherwise
            // the first per-node sound.
            sliderStartCircle = new HitCircle((int)Position.X, (int)Position.Y, StartTime, false,
                unifiedSoundAddition ? SoundType : SoundTypeList[0]);

            sliderStartCircle.SetColour(Colour);

            for (int i = 0; i < sliderStartCircle.SpriteCollection.Count; i++)
            {
                // Every fade-out starting from 1 is moved to a zero-length fade at EndTime, so the
                // circle stays for the whole roll and then vanishes.
                sliderStartCircle.SpriteCollection[i].Transformations.ForEach(t =>
                         {
                             if (t.Type == TransformationType.Fade && t.StartFloat == 1)
                             {
                                 t.Time1 = EndTime;
                                 t.Time2 = EndTime;
                             }
                         });
                SpriteCollection.Add(sliderStartCircle.SpriteCollection[i]);
                HitObjectManager.spriteManager.Add(sliderStartCircle.SpriteCollection[i]);
            }

            // Rolls without the Finish bit are drawn at 0.7 height; finish rolls stay at full
            // size.
            float heightRatio = ((this.SoundType & HitObjectSoundType.Finish) == HitObjectSoundType.None) ? 0.7f : 1;

            // The bar covers all repeats in one straight length.
            sliderLength *= sliderRepeatCount;

            double scoringDistance = HitObjectManager.SliderScoringPointDistance * BeatmapManager.Current.DifficultySliderTickRate;
            double beatLength = AudioEngine.beatLengthAt(StartTime);

            // Length over scoring distance counts beats; length 400 with scoring distance 100 and
            // beatLength 500 gives 4 × 500 = 2000 ms.
            EndTime = StartTime + (int)(sliderLength / scoringDistance * beatLength);

            taikoMiddle = new pSprite(SkinManager.Load(@"taiko-roll-middle"), FieldTypes.Gamefield, OriginTypes.TopLeft, ClockTypes.Audio,
                new Vector2(Position.X, Position.Y - HitObjectManager.HitObjectRadius * heightRatio), SpriteManager.drawOrderBwd(EndTime + 10), false, new Color(252,184,6));

            taikoMiddle.UseVectorScale = true;
            // Width is divided by heightRatio because every sprite is later scaled by 0.7,
            // restoring the screen length after scaling.
            taikoMiddle.VectorScale = new Vector2((float)sliderLength * GameBase.WindowRatio / HitObjectManager.SpriteRatio * (1f / heightRatio), 1);

            taikoMiddle.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, StartTime - HitObjectManager.PreEmpt, StartTime));
            taikoMiddle.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, EndTime, EndTime + HitObjectManager.PreEmptSliderComplete));
            HitObjectManager.spriteManager.Add(taikoMiddle);
            SpriteCollection.Add(taikoMiddle);

            taikoEnd = new pSprite(SkinManager.Load(@"taiko-roll-end"), FieldTypes.Gamefield, OriginTypes.TopLeft, ClockTypes.Audio,
                new Vector2(Position.X, Position.Y - HitObjectManager.HitObjectRadius * heightRatio), SpriteManager.drawOrderBwd(EndTime + 8), false, new Color(252,184,6));

            // A negative origin offset of the same length puts the end cap at the far end of the
            // bar.
            taikoEnd.OriginPosition = new Vector2((float)-sliderLength * GameBase.WindowRatio / HitObjectManager.SpriteRatio * (1f / heightRatio), 0f); 
            taikoEnd.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, StartTime - HitObjectManager.PreEmpt, StartTime));
            taikoEnd.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, EndTime, EndTime + HitObjectManager.PreEmptSliderComplete));
            HitObjectManager.spriteManager.Add(taikoEnd);
            SpriteCollection.Add(taikoEnd);

            // Ball and follower are held at the start circle's position for the whole roll.
            sliderBall.Transformations.Add(new Transformation(sliderStartCircle.Position, sliderStartCircle.Position, StartTime - 500, EndTime));
            sliderFollower.Transformations.Add(new Transformation(sliderStartCircle.Position, sliderStartCircle.Position, StartTime, EndTime));

            // The counter sits at a fixed gamefield spot and is not in SpriteCollection, so the
            // 0.7 scale below skips it.
            counter = new pSpriteText("", SkinManager.Current.FontScore, SkinManager.Current.FontScoreOverlap, FieldTypes.Gamefield, OriginTypes.Centre, ClockTypes.Audio,
                                                  new Vector2(100, 150), 0.9f, false, Color.White);
            counter.CurrentScale = 0.8f;

            counter.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, StartTime, StartTime));
            // After the roll the counter fades from 0.6 to 0 over 300 ms.
            counter.Transformations.Add(new Transformation(TransformationType.Fade, 0.6f, 0, EndTime, EndTime + 300));
            HitObjectManager.spriteManager.Add(counter);

            newCache = false;

            // Finish rolls keep full scale; others shrink every sprite, the start circle's
            // included.
            if (heightRatio == 1)
                return;

            foreach (pSprite p in SpriteCollection)
            {
                p.CurrentScale *= 0.7f;
            }
        }

        internal override IncreaseScoreType GetScorePoints(Vector2 currentMousePos)
        {
            if (IsHit) return IncreaseScoreType.Ignore;

            // A hit needs a click registered this frame, a held button and the roll to have
            // started.
            if (MouseManager.gameClickRegistered && ButtonHeld && AudioEngine.Time >= StartTime)
            {
                hitCount++;
                counter.Text = hitCount.ToString();

                // Tag 1 marks the hit flash, so a new hit replaces the old one and restarts the 1
                // to 0.6 fade.
                counter.Transformations.RemoveAll(t => t.NumericalTag == 1);
                Transformation fade = new Transformation(TransformationType.Fade, 1, 0.6f, AudioEngine.Time, AudioEngine.Time + 300);
                fade.NumericalTag = 1;
                counter.Transformations.Add(fade);

                prevHits += 2;

                // Each hit is scored like a spinner spin.
                return IncreaseScoreType.SpinnerSpinPoints;
            }

            return IncreaseScoreType.Ignore;
        }

    }
}
