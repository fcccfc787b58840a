/*
 * The mania key layouts made from the key bindings: the keys Key1 to Key10 of the middle of the keyboard,
 * centred on Key5 (the space bar), which an even count leaves out (4 keys: Key3, Key4, Key6, Key7); ten
 * take Key1 to Key10. Split stages take the same row across both, so no two columns share a key. Counts
 * past the bindings get no key.
 */
using osu.GameModes.Play.Rulesets.Mania;

namespace osu.Input
{
    internal static class BindingManagerMania
    {
        internal static LayoutListMania GetLayoutList(int columns, ManiaLayoutsFor layoutsFor)
        {
            LayoutListMania layout = new LayoutListMania();
            addKeys(layout, columns);
            return layout;
        }

        private static void addKeys(LayoutListMania layout, int count)
        {
            int first = count >= 10 ? (int)Bindings.Key1 : (int)Bindings.Key5 - count / 2;
            bool skipMiddle = count % 2 == 0 && count < 10;
            for (int b = first; count > 0; b++)
            {
                if (skipMiddle && b == (int)Bindings.Key5)
                    continue;
                layout.Add(b <= (int)Bindings.Key10 ? BindingManager.For((Bindings)b) : Microsoft.Xna.Framework.Input.Keys.None);
                count--;
            }
        }
    }
}
