/*
 * The keys of a stage's columns: the layout for the skin's column count (and split) gives each column its
 * key, whose name the column then shows.
 */
namespace osu.GameModes.Play.Rulesets.Mania
{
    sealed partial class StageMania
    {
        private void bindColumnKeys()
        {
            LayoutListMania layout = LayoutList;
            foreach (ColumnMania column in Columns)
            {
                int i = (int)column;
                column.Key = i < layout.Count ? layout[i] : Microsoft.Xna.Framework.Input.Keys.None;
                column.ResetWarning();
            }
        }
    }
}
