/*
 * Adjustment targets Universal, Effect or Music, with Universal as the zero default.
 */
namespace osu.GameModes.Play.Components
{
    enum AdjustType { Universal, Effect, Music }
}
