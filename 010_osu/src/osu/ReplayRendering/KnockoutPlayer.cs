/*
 * Replays one recorded player as a cursor with a trail and a score row for the knockout view. The
 * constructor loads a per-score .bin file of timed score events. It also turns the replay's mouse
 * frames into Catmull-Rom segments. Each Update consumes the events that are due, which sets the
 * displayed score and flashes the counter. The first miss kills the player: a falling name sprite
 * is spawned, the cursor fades and the score row is hidden. While alive, the cursor is placed by
 * interpolating the segment for the current audio time. The manager sorts players with CompareTo
 * and writes ScoreY, which moves the score row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GeckoEngine.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Constants;
using osu.Graphics;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.GameModes.Play;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Helpers;
using osu.Input;
using osu.Online.Drawable;

using osu_common;
using osu_common.Bancho.Objects;
using osu_common.Helpers;

namespace osu.ReplayRendering
{
    class KnockoutPlayer : IComparable<KnockoutPlayer>
    {
        public Score ReplayScore;
        public string PlayerName;
        public int PlayerId;
        /// <summary>
        /// Audio time at which the first miss was processed. It stays null while the player is
        /// alive.
        /// </summary>
        public int? DeadTime;
        public bool Dead { get { return DeadTime.HasValue; } }

        private ReplayEvent[] replayEvents;
        /// <summary>
        /// Index of the next event not yet applied. It only moves forward as audio time passes.
        /// </summary>
        private int eventIdx;

        /// <summary>
        /// Taken directly from the last applied event's score value, not summed, and shown in the
        /// counter.
        /// </summary>
        private uint curScore;

        private pSprite cursor;
        private ICursorTrailRenderer cursorTrail;
        /// <summary>
        /// Null for Autoplay replays. With no colour, the score name cycles through hues and the
        /// death text uses white.
        /// </summary>
        private Color? cursorColor;

        /// <summary>
        /// One Catmull-Rom segment starting at Time. The curve runs from P2 (t = 0) to P3 (t = 1),
        /// and P1 and P4 shape the tangents.
        /// </summary>
        private struct CatmullParams: IComparable<CatmullParams>
        {
            public double Time;
            public Vector2 P1;
            public Vector2 P2;
            public Vector2 P3;
            public Vector2 P4;

            public CatmullParams(double time) : this(time, Vector2.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero) { }

            public CatmullParams(double time, Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
            {
                Time = time;
                P1 = p1;
                P2 = p2;
                P3 = p3;
                P4 = p4;
            }

            /// <summary>
            /// Standard Catmull-Rom with tension 0.5. At t = 1 the P1, P2 and P4 terms cancel: for
            /// P2 the factors are 2 - 5 + 3 = 0, leaving exactly P3.
            /// </summary>
            public Vector2 Evaluate(float t)
            {
                var t2 = t * t;
                var t3 = t * t2;
                return 0.5f * ((2 * P2) + (-P1 + P3) * t + (2 * P1 - 5 * P2 + 4 * P3 - P4) * t2 + (-P1 + 3 * P2 - 3 * P3 + P4) * t3);
            }

            /// <summary>
            /// Orders segments by their start time only.
            /// </summary>
            public int CompareTo(CatmullParams other)
            {
                return Time.CompareTo(other.Time);
            }
        }

        private CatmullParams[] catmullParams;
        /// <summary>
        /// Index of the segment whose start time was most recently reached by audio time.
        /// </summary>
        private int catmullIdx;

        //instance variables
        public float ScoreY;

        private float lastScoreY;
        /// <summary>
        /// lastScoreY and lastScoreMoveTime throttle row movement to one 250 ms move at a time.
        /// </summary>
        private int lastScoreMoveTime;

        private bool scoreSpritesInitialized;
        private List<pSprite> scoreSprites;
        
        private pText scoreName;
        private pText scoreMods;
        private pSpriteDynamic scorePfp;
        private pText scoreCounter;

        private bool scoreSpritesHidden;

        /// <summary>
        /// Death-text sprites still alive, kept so Dispose can remove any whose delayed removal has
        /// not run yet.
        /// </summary>
        private List<pSprite> temporarySprites = new List<pSprite>();

        private bool disposed;

        private SpriteManager spriteManager;

        public KnockoutPlayer(Score replayScore, SpriteManager spriteManager)
        {
            this.spriteManager = spriteManager;

            this.ReplayScore = replayScore;
            // A name of the form "name=123" gives PlayerName "name" and PlayerId 123. Anything
            // else keeps the whole name with id -1, and Autoplay gets a fixed face string. With
            // exactly one '=', int.Parse throws if the part after it is not a number.
            string[] splitPlayerName = replayScore.playerName.Split('=');
            if (splitPlayerName.Length == 2)
            {
                PlayerName = splitPlayerName[0];
                PlayerId = int.Parse(splitPlayerName[1]);
            }
            else
            {
                PlayerName = (replayScore.enabledMods & Mods.Autoplay) != 0 ? "(´･ω･`)" : replayScore.playerName;
                PlayerId = -1;
            }

            Beatmap map = BeatmapManager.GetBeatmapByChecksum(replayScore.fileChecksum);
            // The file path is <exe>/Analysis/<BeatmapId>/<LocalScoreChecksum>.bin. It holds a
            // uint32 count followed by that many records of four 32-bit values: time, score, combo
            // and score type.
            using (var fs = File.OpenRead(GeneralHelper.Combine(new string[] { Constants.General.exeDirectory, "Analysis", map.BeatmapId.ToString(), replayScore.LocalScoreChecksum + ".bin" })))
            using (var br = new BinaryReader(fs))
            {
                uint eventCount = br.ReadUInt32();
                this.replayEvents = new ReplayEvent[eventCount];

                for (uint i = 0; i < eventCount; i++)
                {
                    int time = br.ReadInt32();
                    uint scoreChange = br.ReadUInt32();
                    int combo = br.ReadInt32();
                    var type = (IncreaseScoreType)br.ReadInt32();

                    this.replayEvents[i] = new ReplayEvent(time, scoreChange, combo, type);
                }
            }

            // The replay cursor copies the texture and scale of the local cursor, which
            // KnockoutManager.Draw hides.
            this.cursor = new pSprite(InputManager.s_Cursor.Texture, FieldTypes.NativeStandardScale, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 0.999f, true, Color.White);
            this.cursor.VectorScale = InputManager.s_Cursor.VectorScale;

            // The trail renderer matches the active graphics backend, so SetColor has to check all
            // three types.
            if (GameBase.DX11)
                this.cursorTrail = new SDFCursorTrailRendererDX11();
            else if (GameBase.OGL)
                this.cursorTrail = new SDFCursorTrailRendererGL();
            else
                this.cursorTrail = new SDFCursorTrailRendererD3D();


            var confirmedPositions = new List<bReplayFrame>(ReplayScore.replay.Count);
            // A frame is skipped when its time equals the last kept time, so every kept segment
            // has a nonzero length for the division in updatePosition. Because lastTime starts at
            // frame 0's time, frame 0 itself is never kept.
            int lastTime = ReplayScore.replay[0].time;
            for (int j = 0; j < ReplayScore.replay.Count; j++)
            {
                var p = ReplayScore.replay[j];

                if (p.time == lastTime)
                    continue;

                // Filter out pre-recorded Autoplay frames that mess with Catmull interpolation
                if (p.mouseX == 256 && p.mouseY == -500)
                    continue;

                confirmedPositions.Add(p);
                lastTime = p.time;
            }

            // HardRock is replayed by inverting all positions
            for (int i = 0; i < confirmedPositions.Count; i++)
            {
                // The flip mirrors y inside the 384-unit playfield: y = 100 becomes 284.
                if ((ReplayScore.enabledMods & Mods.HardRock) != 0)
                    confirmedPositions[i].mouseY = 384 - confirmedPositions[i].mouseY;
            }

            // Segment i goes from frame i to frame i + 1. At the start, the missing earlier point
            // is frame i itself. At the end, missing later points are extrapolated by repeating
            // the last step: with p1 = (100, 100) and p0 = (90, 100), p2 becomes (110, 100).
            this.catmullParams = new CatmullParams[confirmedPositions.Count];
            for (int i = 0; i < confirmedPositions.Count; i++)
            {
                var p0 = i > 0 ? new Vector2(confirmedPositions[i - 1].mouseX, confirmedPositions[i - 1].mouseY) : new Vector2(confirmedPositions[i].mouseX, confirmedPositions[i].mouseY);
                var p1 = new Vector2(confirmedPositions[i].mouseX, confirmedPositions[i].mouseY);
                var p2 = i < confirmedPositions.Count - 1 ? new Vector2(confirmedPositions[i + 1].mouseX, confirmedPositions[i + 1].mouseY) : p1 + (p1 - p0);
                var p3 = i < confirmedPositions.Count - 2 ? new Vector2(confirmedPositions[i + 2].mouseX, confirmedPositions[i + 2].mouseY) : p2 + (p2 - p1);

                this.catmullParams[i] = new CatmullParams(confirmedPositions[i].time, p0, p1, p2, p3);
            }
        }

        /// <summary>
        /// Applies the colour to the cursor sprite and the trail, and it is reused for the score
        /// name and death text.
        /// </summary>
        public void SetColor(Color color)
        {
            this.cursorColor = color;
            this.cursor.StartColour = color;
            if (this.cursorTrail is SDFCursorTrailRendererDX11 dx11)
                dx11.TrailColor = color;
            else if (this.cursorTrail is SDFCursorTrailRendererGL gl)
                gl.TrailColor = color;
            else if (this.cursorTrail is SDFCursorTrailRendererD3D d3d)
                d3d.TrailColor = color;
        }

        /// <summary>
        /// Idempotent. The null check covers a death before the row was ever created. Nulling the
        /// fields makes updateScoreSprites and the counter flash skip this player from now on.
        /// </summary>
        public void HideScoreSprites()
        {
            if (scoreSpritesHidden)
                return;

            scoreSpritesHidden = true;

            if (scoreSprites == null)
                return;

            var old = scoreSprites;

            // Prevent further mutations (not that it'll stop a running loop).
            scoreSprites = null;
            scoreName = null;
            scoreMods = null;
            scorePfp = null;
            scoreCounter = null;

            foreach (var o in old)
            {
                if (o != null)
                    o.FadeOut(250);
            }

            // 300 ms leaves time for the 250 ms fade. spriteManager is checked because Dispose may
            // have cleared it before this runs.
            GameBase.Scheduler.AddDelayed(delegate
            {
                // Delayed removal because instantaneous removal crashes.
                if (spriteManager != null)
                    spriteManager.RemoveRange(old);
                old.Clear();
            }, 300);
        }

        public void Update()
        {
            if (disposed) return;

            // Outside play mode, only the cursor is hidden and no events or positions advance.
            if (osu.GameBase.Mode != OsuModes.Play)
            {
                cursor.CurrentAlpha = 0;

                return;
            }

            updateScoreSprites();

            // A dead player keeps updating its trail but no longer consumes events or moves the
            // cursor.
            if (Dead)
            {
                cursorTrail.Update();

                return;
            }

            updateEvents();
            updatePosition();
            cursorTrail.Update();
        }

        private void updateEvents()
        {
            // Every event with a time earlier than the current audio time is applied within one
            // call, so a long frame can apply several events at once.
            while (eventIdx != replayEvents.Length && replayEvents[eventIdx].time < AudioEngine.Time)
            {
                if (!Dead)
                {
                    var ev = replayEvents[eventIdx];
                    // The first Miss or MissHpOnly while alive kills the player. Later events in
                    // the same call still update the score but cannot kill again.
                    if (ev.type == IncreaseScoreType.Miss ||
                        ev.type == IncreaseScoreType.MissHpOnly)
                    {
                        var curPosition = cursor.CurrentPosition;
                        var sprColor = cursorColor ?? Color.White;
                        // http://stackoverflow.com/a/596243
                        double r = Math.Pow(sprColor.R / 255.0, 2.2),
                               g = Math.Pow(sprColor.G / 255.0, 2.2),
                               b = Math.Pow(sprColor.B / 255.0, 2.2);
                        byte lum = (byte)(Math.Pow(0.2126 * r + 0.7152 * g + 0.0722 * b, 1 / 2.2) * 255);
                        var lumColor = new Color(lum, lum, lum);
                        // There's the chance that the draw order results in the
                        // "Dead" sprite being drawn behind the last hitobject circle.
                        // Drawing this with reference to the gamefield helps a little,
                        // but who knows if Storyboard sprites are always drawn on top of
                        // HitObjectManager?
                        var deadText = new pText(PlayerName, 12, curPosition, 1, true, sprColor)
                        {
                            Field = FieldTypes.NativeStandardScale,
                            OriginType = OriginTypes.Centre,
                            Clock = ClockTypes.AudioOnce,
                            TextBold = true
                        };
                        // A random tilt up to 0.15 rad one way or the other. It doubles while the
                        // text falls, fades and turns grey.
                        var rotation = RNG.NextSingle(-0.15f, 0.15f);
                        deadText.Transformations.AddRange(
                            new[]
                            {
                                new Transformation(TransformationType.Fade,     0, 1, AudioEngine.Time, AudioEngine.Time + HitObjectManager.HitFadeIn),
                                new Transformation(TransformationType.Scale,    2, 1, AudioEngine.Time, AudioEngine.Time + HitObjectManager.HitFadeIn),
                                new Transformation(TransformationType.Movement, curPosition + new Vector2(0, -5), curPosition + new Vector2(0, 40), AudioEngine.Time, AudioEngine.Time + HitObjectManager.PostEmpt + HitObjectManager.HitFadeOut, EasingTypes.In),
                                new Transformation(TransformationType.Rotation, 0, rotation, AudioEngine.Time, AudioEngine.Time + HitObjectManager.HitFadeIn),
                                new Transformation(TransformationType.Rotation, rotation, rotation * 2, AudioEngine.Time + HitObjectManager.HitFadeIn, AudioEngine.Time + HitObjectManager.PostEmpt + HitObjectManager.HitFadeOut, EasingTypes.In),
                                new Transformation(TransformationType.Fade,     1, 0, AudioEngine.Time + HitObjectManager.PostEmpt, AudioEngine.Time + HitObjectManager.PostEmpt + HitObjectManager.HitFadeOut),
                                new Transformation(sprColor, lumColor,          AudioEngine.Time + HitObjectManager.PostEmpt, AudioEngine.Time + HitObjectManager.PostEmpt + HitObjectManager.HitFadeOut)
                            });

                        spriteManager.Add(deadText);
                        temporarySprites.Add(deadText);
                        // Removal is scheduled 100 ms after the full fade-in, stay and fade-out.
                        // Both collections are checked because Dispose nulls them.
                        GameBase.Scheduler.AddDelayed(delegate
                        {
                        if (temporarySprites != null)
                            temporarySprites.Remove(deadText);
                        if (spriteManager != null)
                            spriteManager.Remove(deadText);
                        }, HitObjectManager.HitFadeIn + HitObjectManager.PostEmpt + HitObjectManager.HitFadeOut + 100);

                        // This fade uses game time, unlike the audio-time transforms on the death
                        // text.
                        cursor.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, GameBase.Time, GameBase.Time + 1000));

                        HideScoreSprites();
                        DeadTime = AudioEngine.Time;
                    }
                }

                // Misses flash red, 50s amber, and 100s and 100k green. Other types leave the
                // counter colour unchanged.
                Color? el = null;
                switch(replayEvents[eventIdx].type)
                {
                    case IncreaseScoreType.Miss:
                        el = new Color(205, 0, 0);
                        break;
                    case IncreaseScoreType.Hit50:
                        el = new Color(218, 174, 70);
                        break;
                    case IncreaseScoreType.Hit100:
                    case IncreaseScoreType.Hit100k:
                        el = new Color(87, 227, 19);
                        break;
                    default:
                        break;
                }

                if (el != null && scoreCounter != null)
                {
                    //Although we do check for an existing Transformation, this does not check for the color we want to go to.
                    scoreCounter.FlashColour(el.Value, 250);
                }
                this.curScore = replayEvents[eventIdx].score;
                ++this.eventIdx;
            }
        }

        private void updatePosition()
        {
            // Advances to the last segment whose start time has been reached. The final keyframe
            // only ends the previous segment, so once it is reached the cursor stops being moved.
            while (catmullIdx != catmullParams.Length - 1 && catmullParams[catmullIdx + 1].Time <= AudioEngine.Time)
                ++catmullIdx;

            if (catmullIdx != catmullParams.Length - 1)
            {
                var cp = catmullParams[catmullIdx];
                double nextTime = catmullParams[catmullIdx+1].Time;
                // t is the fraction of the segment elapsed: start 1000, next 1016 and audio 1008
                // give t = 0.5.
                var t = (float) ((AudioEngine.Time - cp.Time) / (nextTime - cp.Time));
                var p = GameBase.GamefieldToDisplay(cp.Evaluate(t));
                this.cursorTrail.Add(p);
                this.cursor.CurrentPosition = p;
            }
        }

        public void Draw()
        {
            if (disposed) return;

            // Draw also performs the lazy setup, so the score row exists even if Draw runs before
            // Update.
            updateScoreSprites();

            this.cursorTrail.Draw();
        }

        private void updateScoreSprites()
        {
            if (scoreSpritesHidden)
                return;

            // Setup runs on the first call so that ScoreY has already been set by the manager.
            // lastScoreY is synced so no move starts at once.
            if (!scoreSpritesInitialized)
            {
                // No avatar is requested for players without an id (PlayerId < 0). The local cache
                // path is still built from the id.
                scorePfp = new pSpriteDynamic(PlayerId < 0 ? null : string.Format(Urls.USER_GET_AVATAR, PlayerId),
                                                  Path.Combine(User.AvatarFilePath, PlayerId.ToString()),
                                                  0, new Vector2(2, ScoreY), 1f)
                {
                    Field = FieldTypes.StandardSnapCentreLeft,
                    OriginType = OriginTypes.CentreLeft,
                    MaxDimension = 12,
                };

                scoreName = new pText(PlayerName, 9.5f, new Vector2(10, ScoreY), 1f, true, cursorColor ?? Color.White)
                {
                    Field = FieldTypes.StandardNoScaleSnapCentreLeft,
                    OriginType = OriginTypes.CentreLeft,
                    TextBold = true
                };

                // The mods text is placed 2 units after the measured width of the name. The
                // counter sits at a fixed x of 96.
                scoreMods = new pText(ModManager.FormatShort(ReplayScore.enabledMods, false, false), 6,
                                      new Vector2(10 + 2 + scoreName.MeasureText(false).X, ScoreY), 1f, true, Color.White)
                {
                    Field = FieldTypes.StandardNoScaleSnapCentreLeft,
                    OriginType = OriginTypes.CentreLeft,
                };

                scoreCounter = new pText("", 9.5f, new Vector2(96, ScoreY), 1f, true, Color.White)
                {
                    Field = FieldTypes.StandardNoScaleSnapCentreLeft,
                    OriginType = OriginTypes.CentreLeft,
                    TextBold = true
                };

                scorePfp.DimImmune = true;
                scoreName.DimImmune = true;
                scoreMods.DimImmune = true;
                scoreCounter.DimImmune = true;

                scoreSprites = new List<pSprite>()
                {
                    scorePfp,
                    scoreName,
                    scoreMods,
                    scoreCounter
                };
                this.spriteManager.Add(scoreSprites);

                this.lastScoreY = this.ScoreY;
                scoreSpritesInitialized = true;
            }

            if (scoreSprites == null)
                return;

            // A new ScoreY is applied only when the previous 250 ms move has had time to finish.
            // Changes in between wait for the next allowed frame.
            if (GameBase.Time - lastScoreMoveTime >= 250 && this.ScoreY != lastScoreY)
            {
                foreach (pSprite s in scoreSprites)
                    s.MoveToY(this.ScoreY, 250, EasingTypes.Out);
                this.lastScoreY = this.ScoreY;
                this.lastScoreMoveTime = GameBase.Time;
            }

            if (!cursorColor.HasValue)
            {
                // The hue completes one cycle every 2000 ms: a time of 4500 gives 2.25, so hue
                // 0.25.
                var colorProgress = GameBase.TimeAccurate / 2000.0;
                scoreName.StartColour = ColourHelper.HSL2RGB(colorProgress - Math.Truncate(colorProgress), 0.95, 0.55);
            }
            // N0 adds group separators with no decimals, for example 1234567 shows as 1,234,567
            // under an English culture.
            scoreCounter.Text = string.Format("{0:N0}", curScore);
        }

        public int CompareTo(KnockoutPlayer other)
        {
            // Arguments are swapped so that higher scores sort first. Ties fall back to the name,
            // also in descending order.
            var compScore = other.curScore.CompareTo(this.curScore);
            if (compScore != 0)
                return compScore;
            return other.PlayerName.CompareTo(this.PlayerName);
        }

        /// <summary>
        /// Setting spriteManager and the lists to null makes delayed callbacks that are still
        /// pending skip their work.
        /// </summary>
        public void Dispose()
        {
            disposed = true;

            if (cursorTrail is IDisposable disposableTrail)
                disposableTrail.Dispose();
            if (cursor != null)
            {
                GameBase.spriteManagerCursor.Remove(cursor);
                cursor = null;
            }
            if (scoreSprites != null)
            {
                if (spriteManager != null)
                    spriteManager.RemoveRange(scoreSprites);
                scoreSprites.Clear();
                scoreSprites = null;
            }
            if (temporarySprites != null)
            {
                if (spriteManager != null)
                    spriteManager.RemoveRange(temporarySprites);
                temporarySprites.Clear();
                temporarySprites = null;
            }
            scoreName = null;
            scoreMods = null;
            scorePfp = null;
            scoreCounter = null;

            spriteManager = null;
        }
    }
}
