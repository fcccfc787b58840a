/*
 * Abstract base for edit actions on a preview point record, which forwards its record and modifier
 * to the Action constructor.
 */
using osu_common;

namespace osu.GameModes.Edit.Records
{
    public abstract class PreviewPointAction : Action
    {
        internal PreviewPointAction(PreviewPointRecord record, Modifier mod)
            : base(record, mod)
        {
        }
    }
}
