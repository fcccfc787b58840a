namespace osu.GameModes.Edit.Records
{
    /// <summary>
    /// The direction an action's ChangeState goes; the later code names the same directions Undone and Redone.
    /// </summary>
    internal enum State
    {
        Undo,
        Redo,
        Undone = Undo,
        Redone = Redo
    }
}
