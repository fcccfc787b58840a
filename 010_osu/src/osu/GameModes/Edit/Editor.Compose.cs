/*
 * The part of the editor that its newer code and outside tools reach: the open editor (Instance), its
 * hit objects and events, the compose mode with the selection, the beat snap divisor, and loading,
 * saving, undo and redo. Undo keeps UndoState steps; every step pushed, undone or redone counts as a
 * change.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using osu.GameModes.Edit.Extensions;
using osu.GameModes.Edit.Modes;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects;
using RetroGecko.PluginSdk.Editor;

namespace osu.GameModes.Edit
{
    internal partial class Editor : DrawableGameComponent
    {
        /// <summary>
        /// The editor on screen, or null.
        /// </summary>
        internal static Editor Instance => GameBase.RunningGameMode as Editor;

        internal HitObjectManager hitObjectManager;
        internal EventManager eventManager;
        internal EditorModeCompose Compose;
        internal int beatSnapDivisor = 4;

        /// <summary>
        /// Whether the beatmap has changes that are not saved.
        /// </summary>
        internal bool Dirty;

        List<UndoState> HistoryBackward = new List<UndoState>();
        Stack<UndoState> HistoryForward = new Stack<UndoState>();

        internal HitObjectManager HitObjectManager
        {
            get { return hitObjectManager; }
            set { hitObjectManager = value; }
        }

        internal Editor(Game game)
            : base(game)
        {
            hitObjectManager = new HitObjectManager(true);
            Compose = new EditorModeCompose(this);
            EditorExtensions.Initialize();
            LoadFile(false);
        }

        /// <summary>
        /// Reads the current beatmap into the editor. A reload of the open beatmap can be undone.
        /// </summary>
        internal void LoadFile(bool reload = true)
        {
            if (reload)
                UndoPush();
            else
            {
                HistoryBackward.Clear();
                HistoryForward.Clear();
            }
            Compose.SelectNone();
            hitObjectManager.Beatmap = BeatmapManager.Current;
            hitObjectManager.LoadFile();
            eventManager = hitObjectManager.eventManager;
            HitObjectManager.Bookmarks = new List<int>();
            foreach (string line in File.ReadAllLines(BeatmapManager.Current.FilenameFull))
                if (line.StartsWith(@"Bookmarks:"))
                    foreach (string time in line.Substring(10).Split(','))
                        if (int.TryParse(time.Trim(), out int bookmark))
                            HitObjectManager.Bookmarks.Add(bookmark);
            Dirty = reload;
            EditorExtensions.FireEvent(EditorEvent.MapLoaded);
        }

        /// <summary>
        /// Writes the beatmap's file with the editor's hit objects and bookmarks in place of its own.
        /// </summary>
        internal void SaveFile()
        {
            Beatmap beatmap = hitObjectManager.Beatmap;
            List<string> lines = new List<string>();
            bool inHitObjects = false;
            foreach (string line in File.ReadAllLines(beatmap.FilenameFull))
            {
                string trimmed = line.Trim();
                if (trimmed.StartsWith(@"[") && trimmed.EndsWith(@"]"))
                    inHitObjects = trimmed == @"[HitObjects]";
                else if (inHitObjects)
                    continue;
                lines.Add(trimmed.StartsWith(@"Bookmarks:") ? @"Bookmarks: " + string.Join(@",", HitObjectManager.Bookmarks) : line);
                if (trimmed == @"[HitObjects]")
                    foreach (HitObject h in hitObjectManager.hitObjects)
                        lines.Add(HitObjectManager.ToOsuLine(h));
            }
            if (!lines.Contains(@"[HitObjects]"))
            {
                lines.Add(@"[HitObjects]");
                foreach (HitObject h in hitObjectManager.hitObjects)
                    lines.Add(HitObjectManager.ToOsuLine(h));
            }
            File.WriteAllLines(beatmap.FilenameFull, lines);
            Dirty = false;
            EditorExtensions.FireEvent(EditorEvent.MapSaved);
        }

        /// <summary>
        /// Keeps the state before a change, so that Undo can bring it back.
        /// </summary>
        internal void UndoPush()
        {
            HistoryBackward.Add(new UndoState(this));
            HistoryForward.Clear();
            changed();
        }

        internal void Undo()
        {
            if (HistoryBackward.Count == 0)
                return;
            HistoryForward.Push(new UndoState(this));
            UndoState state = HistoryBackward[HistoryBackward.Count - 1];
            HistoryBackward.RemoveAt(HistoryBackward.Count - 1);
            state.Restore(this);
            changed();
        }

        internal void Redo()
        {
            if (HistoryForward.Count == 0)
                return;
            HistoryBackward.Add(new UndoState(this));
            HistoryForward.Pop().Restore(this);
            changed();
        }

        private void changed()
        {
            Dirty = true;
            EditorExtensions.FireEvent(EditorEvent.Changed);
        }

        internal void SelectSingle(HitObject h)
        {
            Compose.SelectNone();
            Compose.Select(h);
        }
    }
}
