/*
 * One undoable action inside a change record. The objects it is given go to its storage list (added,
 * removed or changed objects, by its type); each new object is handed to SetBackupData, which keeps
 * what ChangeState later swaps back. An action that keeps no objects gets them through storeObject
 * and replaceObjects instead, and takes its snapshot when it is pushed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using osu.Helpers;

namespace osu.GameModes.Edit.Records
{
    public abstract class Action
    {
        internal sealed class NotEnoughObjectsException : Exception
        {
            internal NotEnoughObjectsException() { }
            internal NotEnoughObjectsException(string message) : base(message) { }
        }

        internal ChangeManager ActiveManager;
        internal ActionType Type;
        internal Modifier Modifiers;
        internal bool IsActive;

        /// <summary>
        /// Whether the last ChangeState undid this action.
        /// </summary>
        internal bool Undone;

        protected List<object> changedObjects = new List<object>();
        protected List<object> addedObjects = new List<object>();
        protected List<object> removedObjects = new List<object>();

        /// <summary>
        /// The lists of backed-up values, cleared with the objects by RemoveBackupData.
        /// </summary>
        protected List<IList> removeList = new List<IList>();

        /// <summary>
        /// Index of the first object that SetBackupData has not stored yet.
        /// </summary>
        protected int storageIndex;
        protected int newObjectCount;
        protected bool hasNewData => newObjectCount > 0;
        protected bool initializeStorage => storageIndex == 0;

        internal Action(ChangeRecord record, Modifier mod)
        {
            ActiveManager = record.ActiveManager;
            Modifiers = mod;
        }

        protected virtual bool usesActiveStorage => true;
        protected virtual bool allowListSwapping => false;
        protected virtual void storeObject(object obj) { }
        protected virtual void replaceObjects(object obj) { }

        protected List<object> defaultStorage
        {
            get
            {
                switch (Type)
                {
                    case ActionType.Hitobject_Add:
                    case ActionType.TimingAdd:
                    case ActionType.BookmarkAdd:
                        return addedObjects;
                    case ActionType.HitObject_Remove:
                    case ActionType.Remove:
                    case ActionType.Bookmark_Remove:
                        return removedObjects;
                    default:
                        return changedObjects;
                }
            }
        }

        internal bool HasModifier(Modifier mod)
        {
            return (Modifiers & mod) != 0;
        }

        internal virtual bool SetBackupData()
        {
            return true;
        }

        internal virtual bool HasChange => changedObjects.Count > 0;

        internal virtual void ChangeState(State undoState)
        {
        }

        internal virtual void RemoveBackupData()
        {
            ListHelper.ClearAll(removeList);
            removeList.Clear();
            changedObjects.Clear();
            addedObjects.Clear();
            removedObjects.Clear();
            storageIndex = 0;
            IsActive = false;
        }

        /// <summary>
        /// The snapshot of an action that keeps no objects is taken when it is pushed.
        /// </summary>
        internal void Begin()
        {
            if (!usesActiveStorage)
                SetBackupData();
        }

        internal virtual void BackupData(object obj, Modifier mod)
        {
            IsActive = true;
            if (!usesActiveStorage)
            {
                storeObject(obj);
                return;
            }

            List<object> storage = defaultStorage;
            // An added object given again within the same action was taken away again.
            if (storage.Contains(obj))
            {
                if (!allowListSwapping || removedObjects.Contains(obj))
                    return;
                storage = removedObjects;
            }

            storageIndex = storage.Count;
            storage.Add(obj);
            newObjectCount = 1;
            SetBackupData();
            newObjectCount = 0;
        }

        /// <summary>
        /// The action's data is taken anew from obj.
        /// </summary>
        internal void ReplaceData(object obj, Modifier mod)
        {
            IsActive = true;
            if (!usesActiveStorage)
            {
                replaceObjects(obj);
                return;
            }
            RemoveBackupData();
            BackupData(obj, mod);
        }

        /// <summary>
        /// Takes the backup of the objects held again, from their present values.
        /// </summary>
        internal void RefreshData()
        {
            if (!usesActiveStorage)
            {
                SetBackupData();
                return;
            }
            List<object> objects = new List<object>(defaultStorage);
            RemoveBackupData();
            foreach (object o in objects)
                BackupData(o, Modifiers);
        }
    }
}
