/*
 * The mania mode: notes fall down a stage of columns, each played with its own key, and the mania
 * manager (HitObjectManagerMania) judges them; the player keeps HP, combo and score. A mania replay
 * frame holds the keys held as bits of its x (bit n: column n). Autoplay presses each note's key at its
 * time and lets go at a hold's end, or after a tap 40 ms later (sooner when the column's next note comes
 * before that).
 */
using System;
using System.Collections.Generic;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Mania;
using osu.Input;
using osu_common.Bancho.Objects;

namespace osu.GameModes.Play.Rulesets.Mania
{
    internal class RulesetMania : Ruleset
    {
        internal RulesetMania(Player player)
            : base(player)
        {
        }

        internal override HitObjectManager CreateHitObjectManager()
        {
            return new HitObjectManagerMania();
        }

        internal override void CreateAutoplayReplay()
        {
            List<HitCircleMania> notes = hitObjectManager.hitObjects.ConvertAll(h => (HitCircleMania)h);
            SortedDictionary<int, List<(int column, bool down)>> changes = new SortedDictionary<int, List<(int column, bool down)>>();
            void change(int time, int column, bool down)
            {
                if (!changes.TryGetValue(time, out List<(int column, bool down)> list))
                    changes[time] = list = new List<(int column, bool down)>();
                list.Add((column, down));
            }

            for (int i = 0; i < notes.Count; i++)
            {
                HitCircleMania note = notes[i];
                int column = (int)note.Column;
                int release = note is HitCircleManiaLong ? note.EndTime : note.StartTime + 40;
                HitCircleMania next = notes.Find(n => n.StartTime > note.StartTime && (int)n.Column == column);
                if (next != null)
                    release = Math.Min(release, (note.EndTime + next.StartTime) / 2);
                change(note.StartTime, column, true);
                change(Math.Max(note.StartTime + 1, release), column, false);
            }

            InputManager.ReplayScore.replay = new List<bReplayFrame>();
            List<bReplayFrame> replay = InputManager.ReplayScore.replay;
            replay.Add(new bReplayFrame(-100000, 0, 0, pButtonState.None));
            int keys = 0;
            foreach (KeyValuePair<int, List<(int column, bool down)>> pair in changes)
            {
                foreach ((int column, bool down) in pair.Value)
                    keys = down ? keys | (1 << column) : keys & ~(1 << column);
                replay.Add(new bReplayFrame(pair.Key, keys, 0, pButtonState.None));
            }
        }
    }
}
