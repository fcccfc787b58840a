/*
 * The actions of one kind of change (hit objects, timing, bookmarks, preview point) within one step of
 * ChangeManager's history. PushAction makes an action current: without the buffer, an action of the
 * same type and modifier already in the record is taken again, so the record keeps the state from
 * before the first change; with it, every push starts a new action. Undo runs the actions back in the
 * reverse order, redo in their order.
 */
using System;
using System.Collections.Generic;

namespace osu.GameModes.Edit.Records
{
    public abstract class ChangeRecord
    {
        internal ChangeManager ActiveManager;
        internal ChangeType StoreType = ChangeType.Error;
        internal bool AllowChanges = true;
        internal bool EnableBuffer;
        internal ActionType CurrentActionType = ActionType.Error;
        internal ActionType LastActionType = ActionType.Error;

        private readonly List<Action> actions = new List<Action>();
        private readonly List<ActionType> pushedTypes = new List<ActionType>();
        private Action currentAction;

        private protected void InitializeRecord(ChangeType type, ChangeManager manager)
        {
            StoreType = type;
            ActiveManager = manager;
        }

        internal abstract Action CreateAction(ActionType action, Modifier modifier);

        internal static ChangeRecord CreateRecord(ChangeType type, ChangeManager manager)
        {
            switch (type)
            {
                case ChangeType.HitObject:
                    return new HitObjectRecord(manager);
                case ChangeType.Timing:
                    return new TimingRecord(manager);
                case ChangeType.Bookmark:
                    return new BookmarkRecord(manager);
                case ChangeType.PreviewPoint:
                    return new PreviewPointRecord(manager);
                default:
                    throw new NotImplementedException();
            }
        }

        internal bool HasActions => actions.Count > 0;

        internal bool HasAction(ActionType action)
        {
            return pushedTypes.Contains(action) || actions.Exists(a => a.Type == action);
        }

        /// <summary>
        /// The number of actions that can be undone, or with undoable false, that can be redone.
        /// </summary>
        internal int GetActionCount(bool undoable)
        {
            return actions.FindAll(a => a.Undone != undoable).Count;
        }

        /// <summary>
        /// Makes the last action pushed as this type current again.
        /// </summary>
        internal void SetAction(ActionType action)
        {
            CurrentActionType = action;
            int index = pushedTypes.LastIndexOf(action);
            currentAction = index < 0 ? null : actions[index];
        }

        internal void PushAction(ActionType action, Modifier modifier)
        {
            LastActionType = CurrentActionType;
            CurrentActionType = action;
            if (!EnableBuffer)
            {
                for (int i = actions.Count - 1; i >= 0; i--)
                    if (pushedTypes[i] == action && actions[i].Modifiers == modifier)
                    {
                        currentAction = actions[i];
                        return;
                    }
            }
            currentAction = CreateAction(action, modifier);
            actions.Add(currentAction);
            pushedTypes.Add(action);
            currentAction.Begin();
        }

        internal void BackupData(object obj, Modifier modifier)
        {
            currentAction?.BackupData(obj, modifier);
        }

        internal void BackupData(object obj, bool replace)
        {
            if (replace)
                ReplaceData(obj, Modifier.None);
            else
                BackupData(obj, Modifier.None);
        }

        internal void BackupData<T>(List<T> objects, Modifier modifier)
        {
            foreach (T o in objects)
                BackupData(o, modifier);
        }

        internal void ReplaceData(object obj, Modifier modifier)
        {
            currentAction?.ReplaceData(obj, modifier);
        }

        internal void ReplaceData<T>(List<T> objects, Modifier modifier)
        {
            if (currentAction == null)
                return;
            currentAction.RemoveBackupData();
            BackupData(objects, modifier);
        }

        /// <summary>
        /// Gives the object to the actions of this record that hold nothing yet.
        /// </summary>
        internal void BackupUnusedActions(object obj)
        {
            foreach (Action a in actions)
                if (!a.IsActive)
                    a.BackupData(obj, a.Modifiers);
        }

        internal void BackupUnusedActions<T>(List<T> objects)
        {
            foreach (T o in objects)
                BackupUnusedActions(o);
        }

        internal void RefreshData()
        {
            currentAction?.RefreshData();
        }

        /// <summary>
        /// Drops the actions that changed nothing.
        /// </summary>
        internal void RemoveUnchangedActions()
        {
            for (int i = actions.Count - 1; i >= 0; i--)
            {
                bool changed;
                try
                {
                    changed = actions[i].HasChange;
                }
                catch (Exception)
                {
                    changed = false;
                }
                if (changed)
                    continue;
                if (actions[i] == currentAction)
                    currentAction = null;
                actions[i].RemoveBackupData();
                actions.RemoveAt(i);
                pushedTypes.RemoveAt(i);
            }
        }

        internal void UndoAction()
        {
            for (int i = actions.Count - 1; i >= 0; i--)
            {
                if (actions[i].Undone)
                    continue;
                actions[i].ChangeState(State.Undo);
                actions[i].Undone = true;
            }
        }

        internal void RedoAction()
        {
            foreach (Action a in actions)
            {
                if (!a.Undone)
                    continue;
                a.ChangeState(State.Redo);
                a.Undone = false;
            }
        }
    }
}
