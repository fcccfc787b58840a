/*
 * A key layout of a mania stage: the key of each column, in column order.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace osu.GameModes.Play.Rulesets.Mania
{
    internal sealed class LayoutListMania : List<Keys>
    {
    }
}
