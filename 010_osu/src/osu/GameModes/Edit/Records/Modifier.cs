using System;

namespace osu.GameModes.Edit.Records
{
    /// <summary>
    /// Tells apart actions of one type on the same objects.
    /// </summary>
    [Flags]
    internal enum Modifier
    {
        None = 0,
        WithObjects = 1,
        Horizontal = 2,
        Vertical = 4,
        ObjectLevel = 8,
        TimingLevel = 16,
        DifficultyLevel = 32,
        SelectedEvent = 64,
        ChangeSampleType = 128,
        ChangeSliderSampleType = 256,
        ChangeSliderSampleAdditionType = 512
    }
}
