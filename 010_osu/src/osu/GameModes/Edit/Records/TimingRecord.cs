/*
 * Maps editor action kinds to timing-specific action objects for a change manager. The constructor
 * registers the record under the timing change type. CreateAction works as a factory that passes
 * this record and the caller's modifier into each new action, so every action it returns is bound
 * to this record.
 */
using System;
using osu.GameModes.Edit.Records.Timing.Actions;

namespace osu.GameModes.Edit.Records
{
    public sealed class TimingRecord : ChangeRecord
    {
        public TimingRecord(ChangeManager manager)
        {
            // Sets the record's category and owning manager, so this must run before any action is
            // created.
            InitializeRecord(ChangeType.Timing, manager);
        }

        internal override Action CreateAction(ActionType action, Modifier modifier)
        {
            switch (action)
            {
                case ActionType.Move:
                    return new TimingMoveTimelineAction(this, modifier);
                case ActionType.Add:
                    return new TimingAddAction(this, modifier);
                case ActionType.Remove:
                    return new TimingRemoveAction(this, modifier);
                case ActionType.TimingBeatLength:
                    return new TimingChangeBeatLengthAction(this, modifier);
                case ActionType.TimingCustomSampleset:
                    return new TimingChangeCustomAction(this, modifier);
                case ActionType.TimingKiai:
                    return new TimingChangeKiaiAction(this, modifier);
                case ActionType.TimingVolume:
                    return new TimingChangeVolumeAction(this, modifier);
                case ActionType.TimingEffect:
                    return new TimingChangeEffectAction(this, modifier);
                case ActionType.TimingVelocity:
                // Both velocity action kinds share one handler, so either request produces the
                // same action type.
                case ActionType.ChangeVelocity:
                    return new TimingChangeVelocityAction(this, modifier);
                case ActionType.Timing_ChangeTickRate:
                    return new TimingChangeTickRateAction(this, modifier);
                case ActionType.TimingMeter:
                    return new TimingChangeSignatureAction(this, modifier);
                case ActionType.HitSoundSampleType:
                // The hit-sound sample kind and the timing sound-sample kind both produce the same
                // sound-sample action.
                case ActionType.Timing_ChangeSoundSample:
                    return new TimingChangeSoundSampleAction(this, modifier);
                default:
                    // Any action kind not listed here throws instead of returning null, so callers
                    // must only request the kinds handled above.
                    throw new NotImplementedException();
            }
        }
    }
}
