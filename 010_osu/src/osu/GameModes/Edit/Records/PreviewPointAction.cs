using osu.GameModes.Edit.RecordFramework;
using osu_common;
using osu.Editing;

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
