/*
 * How the mania manager runs in the player: each update the stage takes the keys (in a replay, the
 * columns whose bits the x of the frame reached holds), its HP bar follows the player's HP, and the
 * objects near the time are gathered and judged. It draws its stage with the notes; a click on the
 * field hits no note.
 */
using System.Collections.Generic;
using osu.GameModes.Play.Rulesets.Mania;
using osu.GameplayElements.HitObjects;
using osu.Input;
using osu_common.Bancho.Objects;

namespace osu.GameplayElements
{
    internal sealed partial class HitObjectManagerMania
    {
        internal override void Update()
        {
            if (InputManager.ReplayMode)
            {
                List<bReplayFrame> frames = InputManager.ReplayScore?.replay;
                int keys = frames == null || frames.Count == 0 ? 0 : (int)frames[System.Math.Min(InputManager.ReplayFrame, frames.Count - 1)].mouseX;
                foreach (ColumnMania column in ManiaStage.Columns)
                    column.SetKeyState((keys & (1 << (int)column)) > 0);
            }

            ManiaStage.Update();
            ManiaStage.HPBar?.Update();
            UpdateHitObjectsMinimal();
            UpdateHitObjects();
        }

        internal override void Draw()
        {
            ManiaStage.DrawBelow();
            ManiaStage.Draw();
        }

        internal override HitObject FindCircleAt(float x, float y, bool unjudgedOnly)
        {
            return null;
        }
    }
}
