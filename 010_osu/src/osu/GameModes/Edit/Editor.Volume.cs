namespace osu.GameModes.Edit
{
    internal partial class Editor
    {
        /// <summary>
        /// The running editor is composing with objects selected, so the keys are the selection's, not the volume's.
        /// </summary>
        internal static bool HasMovableSelectionGlobal => Instance != null && Instance.CurrentMode == Menus.Compose && Instance.SelectedObjects.Count > 0;
    }
}
