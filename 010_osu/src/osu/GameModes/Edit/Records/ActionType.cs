namespace osu.GameModes.Edit.Records
{
    /// <summary>
    /// The kinds of action a change record pushes; the records map the names their callers push onto
    /// their action classes, and each action keeps the name its class gives it.
    /// </summary>
    internal enum ActionType
    {
        Error,
        Add,
        Remove,
        Move,
        Hitobject_Add,
        HitObject_Remove,
        HitObject_MovePoint,
        HitObject_ChangeRepeat,
        HitObject_Reverse,
        HitObjectChangeSoundAddition,
        Hitobject_Scale,
        AddPoint,
        Rotate,
        Combo,
        ChangeSampleType,
        TimingAdd,
        MoveTimeline,
        TimingBeatLength,
        ControlPoint_ChangeBeatLength,
        TimingVelocity,
        ChangeVelocity,
        TimingSampleRate,
        Timing_ChangeTickRate,
        TimingMeter,
        TimingChangeSignature,
        HitSoundSampleType,
        Timing_ChangeSoundSample,
        TimingCustomSampleset,
        TimingChangeCustom,
        TimingKiai,
        TimingChangeKiai,
        TimingVolume,
        TimingChangeVolume,
        TimingEffect,
        ControlPoint_ChangeEffect,
        BookmarkAdd,
        Bookmark_Add,
        Bookmark_Remove,
        Bookmark_MoveTimeline,
        PreviewPointMoveTimeline
    }
}
