/*
 * Sets up the standard click-circle ruleset: it hides an idle cursor, drains health over time,
 * eases the flashlight towards the cursor and builds an autoplay replay. Before play,
 * CalculateHpDropRate repeatedly simulates a perfect run to tune the per-millisecond drain rate
 * and the Hp multipliers. InitializeCalculations applies that result to HpBar. The simulation also
 * sets each object's MaxHp and TotalHitsPossible, and it reports hits through this class's own
 * IncreaseScoreHit override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects.Osu;
using osu.GameplayElements.Scoring;
using osu.Graphics.Sprites;
using osu.GameplayElements.Beatmaps;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu_common.Bancho.Objects;
using osu.Helpers;
using osu.Input;
using osu.Input.Handlers;
using osu.Audio;

namespace osu.GameModes.Play.Rulesets.Osu
{
    public class RulesetOsu : Ruleset
    {
        const int PASSIVE_DROP_LENIENCE = 1;

        /// <summary>
        /// Reading this property changes state. Each read adds one frame's ElapsedMilliseconds to
        /// MouseIdleTime, so it must be read once per frame or the idle time grows too fast.
        /// </summary>
        internal override bool AllowMouseHide
        {
            get
            {
                // Idle time only builds up while not playing. It resets when the next object
                // starts within 3000 of the audio clock, when the cursor moves 3 or more units, or
                // when either input button is held.
                if (!Player.Playing)
                {
                    if (hitObjectManager.currentHitObjectIndex +1 < hitObjectManager.hitObjectsCount &&
                        Math.Abs(hitObjectManager.hitObjects[hitObjectManager.currentHitObjectIndex + 1].StartTime - AudioEngine.Time) <= 3000)
                        MouseIdleTime = 0;
                    else if (Vector2.Distance(MouseManager.MousePosition, MouseLastPosition) < 3 && !InputManager.leftCond && !InputManager.rightCond)
                        MouseIdleTime += GameBase.ElapsedMilliseconds;
                    else
                        MouseIdleTime = 0;
                }
                else
                    MouseIdleTime = 0;

                MouseLastPosition = MouseManager.MousePosition;
                // The cursor hides once it has been idle for more than 3000 ms, and never during
                // replay playback.
                return MouseIdleTime > 3000 && !InputManager.ReplayMode;
            }
        }

        internal RulesetOsu(Player player)
            : base(player)
        {
        }
        internal override void Initialize()
        {
            // This flag is set before base.Initialize so that the base setup already runs with it.
            InputManager.MouseButtonInstantRelease = false;
            base.Initialize();
        }

        internal override HitObjectManager CreateHitObjectManager()
        {
            return new HitObjectManagerOsu();
        }

        internal override void InitializeCalculations()
        {
            // HalfTime cuts the tuned drain rate to three quarters.
            HpBar.HpDropRate = CalculateHpDropRate();
            if (ModManager.CheckActive(Player.currentScore.enabledMods, osu_common.Mods.HalfTime)) HpBar.HpDropRate *= .75;
            base.InitializeCalculations();
        }

        internal override void CacheFutureSprites()
        {
            base.CacheFutureSprites();

            SkinManager.Load(@"spinner-osu");
        }

        internal override void InitializeSprites()
        {
            if (ConfigManager.sComboBurst)
                comboBurstSprites = SkinManager.LoadAll(@"comboburst");
            base.InitializeSprites();
        }

        internal override void UpdateHp()
        {
            // The drain scales with the audio time that has passed since the last frame, so a long
            // frame drains proportionally more. Nothing drains while player.DrainTime is false.
            if (player.DrainTime)
                HpBar.ReduceCurrentHp(HpBar.HpDropRate / 1.0 * (AudioEngine.Time - AudioEngine.TimeLastFrame));

            base.UpdateHp();
        }

        internal override void DrawFlashlight()
        {
            if (s_Flashlight != null)
            {
                // Takes away the window offset and scale, clamps the cursor to 0..640 horizontally
                // and 0..480 vertically, then adds back the scaled X offset.
                Vector2 mousePos = new Vector2(Math.Max(0, Math.Min(640, (InputManager.cursor.CurrentPosition.X - GameBase.WindowOffsetX) / GameBase.WindowRatio)) + GameBase.WindowOffsetXScaled,
                    Math.Max(0, Math.Min(480, InputManager.cursor.CurrentPosition.Y / GameBase.WindowRatio)));
                // Moves the spotlight towards the cursor with an eased tween over 120 rather than
                // jumping straight to it.
                s_Flashlight.CurrentPosition = SpriteManager.TweenValues(s_Flashlight.CurrentPosition, mousePos, (float)GameBase.ElapsedMilliseconds, 0, 120, EasingTypes.In);
            }

            base.DrawFlashlight();
        }

        internal override void IncreaseScoreHit(IncreaseScoreType value, HitObject ho)
        {
            // Only a successful hit on the last object of a combo updates the player's passing
            // state. Calls from the HP simulation pass through here too.
            if (ho.LastInCombo && ho.IsHit)
                player.UpdatePassing(value);
            base.IncreaseScoreHit(value, ho);
        }

        internal override void CreateAutoplayReplay()
        {
            bool relaxDoubletap = ModManager.ModRelax2;

            // A new list replaces any previous replay. The frames that follow are appended in
            // rising time order, with the leading frames placed well before the first object.
            // hitObjects[0] must exist.
            InputManager.ReplayScore.replay = new List<bReplayFrame>();
            List<bReplayFrame> replayData = InputManager.ReplayScore.replay;
            replayData.Add(new bReplayFrame(-100000, 256+0, 384+116, pButtonState.None)); //Add dummy action at the start (for Follower)
            // The cursor is placed 1500 and then 1000 before the first object with no button held.
            replayData.Add(new bReplayFrame(hitObjectManager.hitObjects[0].StartTime - 1500, 256, 384+116, pButtonState.None));
            replayData.Add(new bReplayFrame(hitObjectManager.hitObjects[0].StartTime - 1000, 256, 192, pButtonState.None));

            const float autopilot_tick_rate = (1000.0f / 60.0f);

            for (int i = 0; i < hitObjectManager.hitObjectsCount; i++)
            {
                HitObject thisObject = hitObjectManager.hitObjects[i];

                // In relax double-tap mode, extra frames release the button after the previous
                // object and move to the next one early. Which tier applies depends on how wide
                // the gap is.
                if (relaxDoubletap && i > 0)
                {
                    HitObject lastObject = hitObjectManager.hitObjects[i - 1];

                    // Example with hitWindow50 = 150: if the last object ends at 1000 and the next
                    // starts at 2000, then 1600 > 1200. The cursor rests at 1150 on the last end
                    // point and moves to the new object at 1600. Spinners get no such frames, and
                    // gaps of 1000 or more skip the rest frame.
                    if (thisObject.StartTime - 400 > lastObject.EndTime + HitObjectManager.hitWindow50 + 50)
                    {
                        if (!(lastObject is Spinner) && (thisObject.StartTime - lastObject.EndTime < 1000))
                            replayData.Add(new bReplayFrame(lastObject.EndTime + HitObjectManager.hitWindow50, lastObject.EndPosition.X, lastObject.EndPosition.Y, pButtonState.None));
                        if (!(thisObject is Spinner))
                            replayData.Add(new bReplayFrame(thisObject.StartTime - 400, thisObject.Position.X, thisObject.Position.Y, pButtonState.None));
                    }
                    else if (thisObject.StartTime - HitObjectManager.hitWindow50 > lastObject.EndTime + HitObjectManager.hitWindow50 + 50)
                    {
                        if (!(lastObject is Spinner) && (thisObject.StartTime - lastObject.EndTime < 1000))
                            replayData.Add(new bReplayFrame(lastObject.EndTime + HitObjectManager.hitWindow50, lastObject.EndPosition.X, lastObject.EndPosition.Y, pButtonState.None));
                        if (!(thisObject is Spinner))
                            replayData.Add(new bReplayFrame(thisObject.StartTime - HitObjectManager.hitWindow50, thisObject.Position.X, thisObject.Position.Y, pButtonState.None));
                    }
                    else if (thisObject.StartTime - HitObjectManager.hitWindow100 > lastObject.EndTime + HitObjectManager.hitWindow100 + 50)
                    {
                        if (!(lastObject is Spinner) && (thisObject.StartTime - lastObject.EndTime < 1000))
                            replayData.Add(new bReplayFrame(lastObject.EndTime + HitObjectManager.hitWindow100, lastObject.EndPosition.X, lastObject.EndPosition.Y, pButtonState.None));
                        if (!(thisObject is Spinner))
                            replayData.Add(new bReplayFrame(thisObject.StartTime - HitObjectManager.hitWindow100, thisObject.Position.X, thisObject.Position.Y, pButtonState.None));
                    }
                }

                // Every object is pressed at its start time and its own position.
                replayData.Add(new bReplayFrame(thisObject.StartTime, thisObject.Position.X, thisObject.Position.Y, pButtonState.Left1));

                if (thisObject is SpinnerOsu)
                {
                    Vector2 spinCentre = new Vector2(256, 192);
                    int flipFlop = 0;

                    // One frame per tick of 1000/60 (about 16.7). flipFlop cycles 0..3, giving
                    // offsets (-50,0), (0,-50), (50,0) and (0,50) around the centre. The cursor
                    // therefore circles the centre, and a spinner 1000 long gets about 60 frames.
                    for (float j = thisObject.StartTime; j < thisObject.EndTime; j += autopilot_tick_rate)
                    {
                        replayData.Add(new bReplayFrame((int)j,
                            spinCentre.X + (flipFlop == 0 ? -50 : (flipFlop == 2 ? 50 : 0)),
                            spinCentre.Y + (flipFlop == 1 ? -50 : (flipFlop == 3 ? 50 : 0)),
                            pButtonState.Left1));
                        flipFlop = (flipFlop + 1) % 4;
                    }

                    replayData.Add(new bReplayFrame(thisObject.EndTime, thisObject.EndPosition.X, thisObject.EndPosition.Y, pButtonState.Left1));
                }
                else if (thisObject is SliderOsu)
                {
                    SliderOsu s = thisObject as SliderOsu;
                    double lastTime = 0;
                    // Follows the slider ball's movement transformations. A movement is recorded
                    // only if it starts at least one tick after the last recorded one. The
                    // lastTime == 0 test always admits the first movement.
                    foreach (Transformation t in s.sliderFollower.Transformations.FindAll(tr => tr.Type == TransformationType.Movement))
                    {
                        if (lastTime == 0 || t.Time1 - lastTime >= autopilot_tick_rate)
                        {
                            replayData.Add(new bReplayFrame(t.Time1, t.StartVector.X, t.StartVector.Y, pButtonState.Left1));
                            lastTime = t.Time1;
                        }
                    }
                    replayData.Add(new bReplayFrame(thisObject.EndTime, thisObject.EndPosition.X, thisObject.EndPosition.Y, pButtonState.Left1));
                }

                replayData.Add(new bReplayFrame(thisObject.EndTime + 1, thisObject.EndPosition.X, thisObject.EndPosition.Y, pButtonState.None)); // 1ms end delay; otherwise possible to get a Miss on next object.

                // If the next object starts more than 1000 after this one ends, a frame holds the
                // cursor at this end position until 1000 before that start.
                if (i < hitObjectManager.hitObjectsCount - 1)
                {
                    int nextTime = hitObjectManager.hitObjects[i + 1].StartTime - 1000;
                    if (nextTime > (thisObject.EndTime + 1))
                        replayData.Add(new bReplayFrame(nextTime, thisObject.EndPosition.X, thisObject.EndPosition.Y, pButtonState.None));
                }
            }

            // The generated replay becomes the current score's replay, credited to the fixed
            // player name.
            Player.currentScore.replay = InputManager.ReplayScore.replay;
            Player.currentScore.playerName = @"osu!";
        }

        #region HPTest
        /// <summary>
        /// The loop simulates a perfect run at a trial drain of testDrop per time unit. If the HP
        /// falls too low, it lowers testDrop or raises HpMultiplierComboEnd and HpMultiplierNormal,
        /// then starts over. It returns the first rate that passes every check, so each failed
        /// check changes at least one value before the retry.
        /// </summary>
        internal double CalculateHpDropRate()
        {
            double testDrop = 0.05;

            // Four thresholds come from the map's HP drain difficulty through MapDifficultyRange.
            // They are the HP floor during the run, the floor at combo ends, the floor at the end
            // of the map, and the smallest allowed average surplus per object.
            double testRange = BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, 195, 160, 60); // Limit for "long" drops (??)
            double testLowerLimit = BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, 198, 170, 80);
            double testMod10Limit = BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, 198, 180, 80);
            double testMiniDropsLimit = BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, 8, 4, 0); // Not more than 8HP mini drops in average (??)

            bool loopCheck;
            do
            {
                // Every pass starts from a reset HP bar, combo and score, so nothing carries over
                // from a failed pass.
                TotalHitsPossible = 0;
                HpBar.Reset();
                ComboCounter.hitCombo = 0;
                Player.currentScore.totalScore = 0;

                double lowestHp = HpBar.CurrentHp;
                int lastTime = hitObjectManager.hitObjects[0].StartTime - HitObjectManager.PreEmpt;

                loopCheck = false;

                int breakCount = player.eventManager.eventBreaks.Count;
                int breakCurrent = 0;
                int tenCombo = 0;

                for (int i = 0; i < hitObjectManager.hitObjectsCount; i++)
                {
                    HitObject currentObj = hitObjectManager.hitObjects[i];

                    int timeCurrent = lastTime;

                    int breakLength = 0;
                    // Breaks are used in order, and at most one is checked per object. It only
                    // counts when it lies fully between the previous object's end and this
                    // object's start.
                    if (breakCount > 0 && breakCurrent < breakCount)
                    {
                        osu.GameplayElements.Events.Event e = player.eventManager.eventBreaks[breakCurrent];

                        if (e.StartTime >= timeCurrent && e.EndTime <= currentObj.StartTime) //Break happens between these two objects!
                        {
                            // For beatmap versions below 8 the break's own length is used.
                            // Otherwise the gap runs from the previous object's end to the break's
                            // end.
                            breakLength = BeatmapManager.Current.BeatmapVersion < 8 ? e.Length : e.EndTime - timeCurrent;
                            breakCurrent++;
                        }
                    }

                    // Drains HP over the gap before this object, minus any break time.
                    HpBar.ReduceCurrentHp(testDrop * (currentObj.StartTime - lastTime - breakLength));

                    lastTime = currentObj.EndTime;

                    if (HpBar.CurrentHp < lowestHp)
                        lowestHp = HpBar.CurrentHp;

                    // If the gap left HP at or below testRange, testDrop drops 4% and the pass
                    // restarts.
                    if (HpBar.CurrentHp > testRange)
                    {
                        HpBar.ReduceCurrentHp(testDrop * (currentObj.EndTime - currentObj.StartTime));

                        if ((currentObj.Type & HitObjectType.Slider) > 0)
                        {
                            SliderOsu s = (SliderOsu)currentObj;
                            // Example: 1 repeat point and 4 score timing points give repeats = 3
                            // and ticks = 2. TotalHitsPossible grows by 4 here and by 1 more below,
                            // 5 in all.
                            int repeats = s.sliderRepeatPoints.Count + 2;
                            int ticks = s.sliderScoreTimingPoints.Count - s.sliderRepeatPoints.Count - 1;
                            TotalHitsPossible += (repeats + ticks) - 1;
                            for (int j = 0; j < repeats; j++)
                                IncreaseScoreHit(IncreaseScoreType.SliderRepeat, currentObj);
                            for (int j = 0; j < ticks; j++)
                                IncreaseScoreHit(IncreaseScoreType.SliderTick, currentObj);
                        }
                        else if ((currentObj.Type & HitObjectType.Spinner) > 0)
                        {
                            SpinnerOsu sp = (SpinnerOsu)currentObj;
                            for (int j = 0; j < sp.rotationRequirement; j++)
                                IncreaseScoreHit(IncreaseScoreType.SpinnerSpinPoints, currentObj);
                        }

                        // Only the last object of a combo (the next object starts a new combo, or
                        // this is the final object) scores Hit300g.
                        if (i != hitObjectManager.hitObjectsCount - 1 && (hitObjectManager.hitObjects[i + 1].Type & HitObjectType.NewCombo) <= 0)
                            IncreaseScoreHit(IncreaseScoreType.Hit300, currentObj);
                        else
                        {
                            IncreaseScoreHit(IncreaseScoreType.Hit300g, currentObj);

                            // If HP sits below testLowerLimit at a combo end for the third time in
                            // one pass, both multipliers rise and the pass restarts.
                            if (HpBar.CurrentHp < testLowerLimit)
                            {
                                if (++tenCombo > 2)
                                {
                                    HpMultiplierComboEnd *= 1.07;
                                    HpMultiplierNormal *= 1.03;
                                    loopCheck = true;
                                    break;
                                }
                            }
                        }

                        TotalHitsPossible++;

                        // Each object records the simulated HP after its own hits.
                        currentObj.MaxHp = HpBar.CurrentHp;

                    }
                    else
                    {
                        loopCheck = true;
                        testDrop *= 0.96;
                        break;
                    }
                }
                // Once the whole map passes, the final HP must still reach testMod10Limit. If it
                // doesn't, testDrop drops 6% and both multipliers rise slightly.
                if (!loopCheck && HpBar.CurrentHp < testMod10Limit)
                {
                    loopCheck = true;
                    testDrop *= 0.94;
                    HpMultiplierComboEnd *= 1.01;
                    HpMultiplierNormal *= 1.01;
                }

                // This is the average uncapped HP above 200 per object. For example, 260 over 30
                // objects gives 2, which is compared with testMiniDropsLimit. A map with no
                // objects would make this a division by zero.
                double testMod10 = (HpBar.CurrentHpUncapped - 200.0) / hitObjectManager.hitObjectsCount;
                if (!loopCheck && testMod10 < testMiniDropsLimit)
                {
                    loopCheck = true;
                    testDrop *= 0.96;
                    HpMultiplierComboEnd *= 1.02;
                    HpMultiplierNormal *= 1.01;
                }
            }
            while (loopCheck);

            // In test mode, the score and combo from the final simulated perfect run are passed to
            // PlayerTest as the map's maximum.
            if (GameBase.TestMode)
            {
                PlayerTest pt = player as PlayerTest;
                if (pt != null)
                {
                    pt.testMaxScore = Player.currentScore.totalScore;
                    pt.testMaxCombo = ComboCounter.hitCombo;
                }
            }

            return testDrop;
        }
        #endregion
    }
}
