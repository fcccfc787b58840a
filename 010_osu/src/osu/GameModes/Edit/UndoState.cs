/*
 * One step of the editor's undo history: the hit objects (as their .osu lines) and bookmarks as they
 * were. Restore puts them back into the editor.
 */
using System.Collections.Generic;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit
{
    internal class UndoState
    {
        private readonly List<string> hitObjects = new List<string>();
        private readonly List<int> bookmarks;
        private readonly List<HitObject> instances;

        internal UndoState(Editor editor)
        {
            foreach (HitObject h in editor.hitObjectManager.hitObjects)
                hitObjects.Add(HitObjectManager.ToOsuLine(h));
            bookmarks = new List<int>(HitObjectManager.Bookmarks);
            instances = new List<HitObject>(editor.hitObjectManager.hitObjects);
        }

        internal void Restore(Editor editor)
        {
            HitObjectManager manager = editor.hitObjectManager;
            editor.Compose.SelectNone();
            foreach (HitObject h in manager.hitObjects.ToArray())
                manager.Remove(h, false);
            for (int i = 0; i < hitObjects.Count; i++)
            {
                // An object that stands unchanged comes back as itself, so the change records that hold it still find it.
                string line = hitObjects[i];
                HitObject h = HitObjectManager.ToOsuLine(instances[i]) == line ? instances[i] : manager.ParseHitObject(line);
                if (h != null)
                    manager.Add(h, false, true);
            }
            manager.Sort(true);
            HitObjectManager.Bookmarks = new List<int>(bookmarks);
        }
    }
}
