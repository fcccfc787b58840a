/*
 * The editor's menu bar state: the editor tells it each setting it changes (screen, snap divisor,
 * grid size, slider curve, playback rate, time signature), so that the menu shows the editor's
 * current choices. It has no height of its own on this window: the play field is not moved down.
 */
using System.Windows.Forms;
using osu.Audio;
using osu.GameModes.Edit;
using osu.GameModes.Edit.Components;
using osu.GameplayElements.HitObjects;

namespace osu.Forms.Editor
{
    internal class EditorControl : Control
    {
        internal int AudioRate = 100;
        internal bool BeatSnap;
        internal int BeatSnapDivisor;
        internal GridSizes GridSize;
        internal osu.GameModes.Edit.Editor.Menus Menu;
        internal CurveTypes SliderCurveType;
        internal TimeSignatures TimeSignature;

        internal EditorControl()
        {
            Height = 0;
        }

        internal void AudioRateChanged(int rate) => AudioRate = rate;
        internal void BeatSnapChanged(bool snap) => BeatSnap = snap;
        internal void BeatSnapDivisorChanged(int divisor) => BeatSnapDivisor = divisor;
        internal void GridSizeChanged(GridSizes size) => GridSize = size;
        internal void MenuChanged(osu.GameModes.Edit.Editor.Menus menu) => Menu = menu;
        internal void SliderCurveTypeChanged(CurveTypes type) => SliderCurveType = type;
        internal void TimeSignatureChanged(TimeSignatures signature) => TimeSignature = signature;
    }
}
