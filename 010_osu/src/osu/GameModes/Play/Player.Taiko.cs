/*
 * What a ruleset hooks into the player: every update of a running play, and every click on the field with
 * the object it was aimed at (null when none).
 */
using System;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Play
{
    internal partial class Player
    {
        internal event Action OnUpdate;
        internal event Action<HitObject> OnClick;
    }
}
