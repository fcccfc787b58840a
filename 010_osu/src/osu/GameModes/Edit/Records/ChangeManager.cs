/*
 * Keeps the editor's undo and redo history as a list of ChangeState steps, each holding one
 * ChangeRecord per kind of change. Callers open a step with BeginAction, feed it snapshots through
 * PushAction and the BackupData overloads, and close it with FinishAction, which drops records
 * that changed nothing and trims the history to its last hundred steps. Undo and Redo move
 * currentRecordIndex through HistoryRecord and ask the selected state to restore its records, with
 * StateChangeInProgress set meanwhile so the restore is not itself recorded. Starting a new step
 * after undoing sets the steps ahead aside in HistoryBackup, and they return if that step is
 * popped as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using osu.GameplayElements.HitObjects.Osu;
using Microsoft.Xna.Framework;
using osu.Graphics.Skinning;


using System.Windows.Forms;

using osu.GameplayElements.HitObjects;

using osu.Audio;


using osu.GameplayElements.Beatmaps;

using osu.GameplayElements;

using Newtonsoft.Json;
using osu.Graphics.UserInterface;
using osu.GameplayElements.Events;
using EditorModes = osu.GameModes.Edit.Editor.Menus;


namespace osu.GameModes.Edit.Records
{
    /// <summary>
    /// Class to manage undo/redo tasks. The ChangeManager stores editor states and methods to restore state.
    /// </summary>
    public sealed class ChangeManager
    {
        internal static bool LimitDebugReporting = true;

        /// <summary>
        /// Editor running this manager
        /// </summary>
        internal Editor Editor;

        /// <summary>
        /// List of change history records.
        /// </summary>
        private List<ChangeState> HistoryRecord;

        /// <summary>
        /// Stack of previously undoed records for redoing.
        /// </summary>
        private Stack<ChangeState> HistoryBackup;

        /// <summary>
        /// Current changestate. States are stored as individual pushes. Single or multiple pushes lead to one state.
        /// </summary>
        private ChangeState currentState;

        /// <summary>
        /// LEGACY Current index of the record list. 
        /// </summary>
        private int currentRecordIndex = -1; // Current position in History records

        /// <summary>
        /// ChangeRecord being modified by this ChangeState right now.
        /// </summary>
        private ChangeRecord currentRecord; // Current active record

        /// <summary>
        /// HitObjectManager for quickly setting/getting.
        /// </summary>
        internal HitObjectManager hitObjectManager;

        /// <summary>
        /// EventManager for quickly setting/getting.
        /// </summary>
        internal EventManager eventManager;

        /// <summary>
        /// Fires after undo availability changes.
        /// </summary>
        public osu_common.Helpers.BoolDelegate OnUndoAllowChanged;

        /// <summary>
        /// Fires after redo availability changes.
        /// </summary>
        public osu_common.Helpers.BoolDelegate OnRedoAllowChanged;

        // SETTINGS: Like some internals, but those remember state while backing up and might change the mode the editor works in!

        /// <summary>
        /// Setting: Undo is allowed now.
        /// </summary>
        private bool undoAllowed = false;

        /// <summary>
        /// Setting: Redo is allowed now.
        /// </summary>
        private bool redoAllowed = false;

        /// <summary>
        /// Setting: The editor had unsaved changes when the last state was created. This setting is used to correctly reset dirty state.
        /// </summary>
        private bool dirtySet = false;

        /// <summary>
        /// Setting: The editor was already dirty when the first element of the first state was change. Required to correctly reset dirty state.
        /// </summary>
        internal bool Dirty = false;

        /// <summary>
        /// Setting: Changes of those types are completely ignored, so they won't add unnecessary steps or data.
        /// </summary>
        private bool[] ignoreChange;

        /// <summary>
        /// Setting: Behavior while adding actions into a record:
        ///          False: Record only the very first action, ignoring all further ones,
        ///          i.e. record starting state and ending state(will restore starting state while undoing).
        ///          True: Also record all intermediate states(i.e. not just the starting and ending states).
        ///          This setting is usually set on the current record, which has a higher priority!
        /// </summary>
        private bool enableBuffer = false;

        // STATES

        /// <summary>
        /// State: Multiple records are pushed as one state, but will be saved into I without allowing changes to HistoryBackup. 
        /// </summary>
        internal bool AllowBatch = false;

        /// <summary>
        /// State: Current state is not dirty
        /// </summary>
        internal bool IgnorePush = false;

        /// <summary>
        /// State: Current State is dirty and waiting for completion. This is modified by functions that only use it to track data.
        /// </summary>
        private bool stateDirty = false;

        /// <summary>
        /// Used by functions manipulating data without affecting stored changes.
        /// </summary>
        private bool stateChangeInProgress = false;

        /// <summary>
        /// State: Finishing is allowed.
        /// </summary>
        internal bool AllowFinish = true;

        // GETTERS/SETTERS

        /// <summary>
        /// Getter for undoAllowed which fires an event.
        /// </summary>
        internal bool UndoAllowed
        {
            get { return this.undoAllowed; }
            private set
            {
                // Returning on an unchanged value makes OnUndoAllowChanged fire only on real
                // transitions, such as false to true, not on every assignment.
                if (value == this.undoAllowed)
                    return;

                this.undoAllowed = value;
                if (OnUndoAllowChanged != null)
                    OnUndoAllowChanged(value);
            }
        }

        /// <summary>
        /// Getter for redoAllowed which fires an event.
        /// </summary>
        internal bool RedoAllowed
        {
            get { return this.redoAllowed; }
            private set
            {
                // Same rule as UndoAllowed: OnRedoAllowChanged fires only when the value actually
                // flips.
                if (value == this.redoAllowed)
                    return;

                this.redoAllowed = value;
                if (OnRedoAllowChanged != null)
                    OnRedoAllowChanged(value);
            }
        }

        /// <summary>
        /// Determines if changes are allowed to be backed up.
        /// </summary>
        private bool allowBackup
        {
            // Backups go only into an existing record that accepts changes, and never while pushes
            // are ignored or an undo or redo is restoring data, so restored values are not
            // captured as new edits.
            get { return currentRecord != null && currentRecord.AllowChanges && IgnorePush == false && StateChangeInProgress == false; }
        }

        /// <summary>
        /// Setting: Behavior while adding actions into a record:
        ///          False: Record only the very first action, ignoring all further ones,
        ///          i.e. record starting state and ending state(will restore starting state while undoing).
        ///          True: Also record all intermediate states(i.e. not just the starting and ending states).
        ///          This setting is usually set on the current record, which has a higher priority!
        /// </summary>
        internal bool EnableBuffer
        {
            get
            {
                // The current record's flag wins; reading copies it into the field, so the getter
                // itself can change enableBuffer.
                if (currentRecord != null)
                    this.enableBuffer = currentRecord.EnableBuffer;

                return this.enableBuffer;
            }
            set
            {
                this.enableBuffer = value;
                // Setting writes through to the current record; with no record the value waits in
                // the field and PushAction copies it into the next record used.
                if (currentRecord != null)
                    currentRecord.EnableBuffer = this.enableBuffer;
            }
        }

        /// <summary>
        /// Setting: Current State is dirty and waiting for completion. This is modified by functions that only use it to track data. This setting is only for other classes and changing it leads to issues.
        /// </summary>
        public bool StateDirty
        {
            get { return this.stateDirty; }
            private set { this.stateDirty = value; }
        }

        /// <summary>
        /// Setting: Used by functions manipulating data without affecting stored changes. This setting is only for other classes and changing it leads to issues.
        /// </summary>
        public bool StateChangeInProgress
        {
            get { return this.stateChangeInProgress; }
            private set { this.stateChangeInProgress = value; }
        }

        /// <summary>
        /// Getter for current record undo type.
        /// </summary>
        internal ChangeType CurrentChangeType
        {
            // ChangeType.Error stands for no current record; the one-argument PushAction forwards
            // it and the two-argument one then rejects it.
            get { return (currentRecord != null) ? currentRecord.StoreType : ChangeType.Error; }
        }

        /// <summary>
        /// Getter/Setter for current action type.
        /// </summary>
        internal ActionType CurrentAction
        {
            // ActionType.Error likewise stands for no current record, and setting the action with
            // no record does nothing.
            get { return (currentRecord != null) ? currentRecord.CurrentActionType : ActionType.Error; }
            set
            {
                if (currentRecord != null)
                    currentRecord.SetAction(value);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="editor">Editor of which to start mode</param>
        internal ChangeManager(Editor editor)
        {
            // Create lists and stacks
            this.HistoryRecord = new List<ChangeState>();
            this.HistoryBackup = new Stack<ChangeState>();

            // Store editor
            this.Editor = editor;
            // The editor's manager references are copied now; RefreshManagers must run again for
            // these fields to follow any later change on the editor.
            RefreshManagers();

            // Initialize all ignored changes as false. This will be set in the creator anyway.
            ignoreChange = new bool[5];
        }

        /// <summary>
        /// Gets the managers from an editor object.
        /// </summary>
        internal void RefreshManagers()
        {
            if (this.Editor == null)
                return;

            // Both references come from the same editor, so hit objects and events are always
            // taken from one source.
            this.hitObjectManager = this.Editor.hitObjectManager;
            this.eventManager = this.Editor.eventManager;
        }

        /// <summary>
        /// Set a change to be accepted or rejected. Rejected changes will never be pushed into records.
        /// </summary>
        /// <param name="type">Change to be modified</param>
        /// <param name="flag">True to allow change, false to reject it</param>
        internal void SetAllow(ChangeType type, bool flag)
        {
            // Error is skipped so it never indexes the ignore table.
            if (type == ChangeType.Error)
                return;

            // The table starts all false, so every type is recorded until rejected here; the byte
            // cast uses the ChangeType value directly as the slot in a five-entry array.
            ignoreChange[(byte)type] = !flag;
        }

        /// <summary>
        /// Disallow or allow all changes.
        /// </summary>
        /// <param name="flag">True to allow all, false to disallow all</param>
        internal void SetAllowAll(bool flag)
        {
            // Loops over the same fixed five slots the constructor allocates.
            for (int i = 0; i < 5; ++i)
            {
                ignoreChange[i] = !flag;
            }
        }

        /// <summary>
        /// Change whether the record is allowed to save actions and perform backups.
        /// </summary>
        /// <param name="type">ChangeRecord type to be modified.</param>
        /// <param name="flag">Value to be used to determine if record should accept changes.</param>
        internal void SetAllowChange(ChangeType type, bool flag)
        {
            // Without an open state there is no record to change, so the call is silently ignored.
            if (currentState == null)
                return;

            ChangeRecord record = currentRecord;
            // The active record is used when it matches; otherwise the current state is searched
            // by type.
            if (record == null || record.StoreType != type)
                record = currentState.FindRecord(type);

            if (record == null)
                return;

            // Only this record in the current state changes; later states get new records from
            // AddRecord.
            record.AllowChanges = flag;
        }

        /// <summary>
        /// Checks for actions stored in a record.
        /// </summary>
        /// <param name="type">Record to check.</param>
        /// <returns>True if the record exists and has actions.</returns>
        internal bool HasActions(ChangeType type)
        {
            if (currentState == null)
                return false;

            // Only the current state is consulted, not earlier steps in the history.
            ChangeRecord record = currentState.FindRecord(type);
            return (record != null && record.HasActions);
        }

        /// <summary>
        /// Update the record being used currently.
        /// </summary>
        /// <param name="type">Type to find</param>
        private void updateCurrentRecord(ChangeType type)
        {
            // Error or a missing state leaves currentRecord as it was.
            if (type == ChangeType.Error || currentState == null)
                return;

            // Find the record to update - create new if required
            currentRecord = currentState.FindRecord(type);
            if (currentRecord == null)
            {
                // AddRecord returns null for an ignored type, so currentRecord can be null after
                // this call.
                currentRecord = currentState.AddRecord(type);
                return;
            }

            // Reset action and go on with this record/state
            currentRecord.SetAction(currentRecord.LastActionType);
        }


        /// <summary>
        /// Push the currently active record.
        /// </summary>
        /// <param name="action">Type of change</param>
        internal void PushAction(ActionType action, Modifier modifier)
        {
            PushAction(CurrentChangeType, action, modifier);
        }

        /// <summary>
        /// Push the currently active record.
        /// </summary>
        /// <param name="type">Type to push to</param>
        /// <param name="action">Type of change</param>
        internal void PushAction(ChangeType type, ActionType action, Modifier modifier)
        {
            // Nothing is recorded while pushes are suppressed or while an undo or redo is applying
            // data.
            if (this.IgnorePush || this.StateChangeInProgress == true)
                return;

            // A push needs a step opened by BeginAction, which is what sets StateDirty.
            if (StateDirty == false || type == ChangeType.Error)
                return;


            // The active record is switched when the pushed type differs, and created in the
            // current state if that type has none yet.
            if (currentRecord == null || currentRecord.StoreType != type)
                updateCurrentRecord(type);

            // A record refused through SetAllowChange takes no further actions.
            if (currentRecord == null || currentRecord.AllowChanges == false)
                return;

            // The manager's buffer setting is copied onto the record just before pushing, so the
            // record follows whatever EnableBuffer was last set to.
            currentRecord.EnableBuffer = this.enableBuffer;
            currentRecord.PushAction(action, modifier);
        }


        /// <summary>
        /// Start a new change.
        /// </summary>
        /// <param name="type">Record type to be created</param>
        internal void BeginAction(ChangeType type, ActionType action, bool? bufferActions)
        {
            // Forwards with no modifier.
            BeginAction(type, action, Modifier.None, bufferActions);
        }
        internal void BeginAction(ChangeType type, ActionType action, Modifier mod, bool? bufferActions)
        {
            // The step is opened or reused first, so the action lands in the record that
            // BeginAction made current.
            BeginAction(type, bufferActions);
            PushAction(action, mod);
        }

        internal void BeginAction<T>(ChangeType type, ActionType action, List<T> objects)
        {
            // Null keeps the current buffer setting; the list is then snapshotted as added data
            // rather than replacing earlier data for it.
            BeginAction(type, action, null);
            BackupData(objects, false);
        }

        internal void BeginAction(ChangeType type, ActionType action, object obj)
        {
            BeginAction(type, action, null);
            // Single-object form of the same sequence: open the step, then snapshot the object
            // without replacing.
            BackupData(obj, false);
        }

        internal void BeginAction(ChangeType type, bool? bufferActions)
        {
            // Ignored while pushes are suppressed or a restore is running, matching PushAction.
            if (this.IgnorePush == true || this.StateChangeInProgress == true)
                return;

            // pushState may append a new empty ChangeState; it does nothing while a step is
            // already open or while the current state has no actions, so an empty state is reused.
            pushState();

            // Repeated BeginAction calls of the same type while a step is open join that step
            // instead of starting another.
            if ((type == this.CurrentChangeType && StateDirty == true))
                return; // We already are in a change of this type, no need to make a new state

            // Marks the step open; PushAction and FinishAction both require this flag.
            StateDirty = true;

            // Null keeps the previous buffer setting; a value is stored before the record is
            // chosen and reaches it on the next PushAction.
            if (bufferActions != null)
                this.EnableBuffer = (bool)bufferActions;

            // Selects or creates the record for this type in the current state.
            updateCurrentRecord(type);
        }

        /// <summary>
        /// Finish an action. Stores undo/redo states.
        /// </summary>
        /// <param name="forcePop">Skips checks, traverses HistoryRecord with the assumption that a pop is required (i.e. most of the times): state uses the last data set as end data and ignores other states. If undoWhenPopped is false, the popped state could cause a different final state.</param>
        /// <param name="undoWhenPopped">Used together with the forcePop settings - executes an undo action before popping the state.</param>
        internal void FinishAction(bool forcePop, bool undoWhenPopped)
        {
            // FinishAction returns without closing anything when finishing is blocked, a batch is
            // running, no step is open, or there is no state.
            if (this.AllowFinish == false || this.AllowBatch == true || this.StateDirty == false || currentState == null)
                return;

            // The step is marked closed before cleanup, so an exception below still leaves
            // StateDirty false.
            this.StateDirty = this.AllowBatch = false;
            try
            {
                // If forcePop is true, we just add a new record which is supposed to be empty.
                if (forcePop == true)
                {
                    if (undoWhenPopped == true)
                    {
                        // The popped state might have records pushed into it. Undo it. This is not an issue when states are added with forcePop using identical data, however when you can tell something changes the data you should do something to store the overall state difference.
                        currentState.RemoveUnchangedRecords();
                        // An undo is needed only if records survive pruning; Undo finds StateDirty
                        // already false and restores this state's starting data before the state
                        // is discarded.
                        if (currentState.HasRecords == true) // If this records anything.
                            Undo(); // Redos are checked later, but might cause stuff not to be pushed, e.g. new changes.
                    }
                    // The state is removed from history whatever it recorded, and any redo steps
                    // that pushState set aside come back.
                    popState();
                    
                }
                else
                {
                    // Remove unchanged records, pop if nothing is left.
                    currentState.RemoveUnchangedRecords();
                    // A step whose records all changed nothing is dropped, so no-op edits never
                    // become undo steps.
                    if (currentState.HasRecords == false)
                        popState();
                }

                // Keep the last states available
                if (HistoryRecord.Count > 100)
                {
                    // Drops the oldest steps until a hundred remain, moving currentRecordIndex
                    // down one per removal; for example 101 steps with the index at 100 leave 100
                    // steps with the index at 99.
                    while (HistoryRecord.Count > 100)
                    {
                        HistoryRecord.RemoveAt(0);
                        --currentRecordIndex;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is submitted as an error report and swallowed, leaving the history
                // as far as the cleanup got.
                GameBase.Instance.ErrorSubmission.Submit(e, "Hit an error while finalising ChangeManager action.");
            }
        }

        /// <summary>
        /// Backup data of a list.
        /// </summary>
        /// <typeparam name="T">Just BackupData it!</typeparam>
        /// <param name="objects">List or part of list to record</param>
        internal void BackupUnusedActions<T>(List<T> objects)
        {
            // Forwards to the current record only when backups are allowed; see allowBackup.
            if (allowBackup == false)
                return;

            currentRecord.BackupUnusedActions<T>(objects);
        }

        /// <summary>
        /// Backup an object.
        /// </summary>
        /// <param name="obj">Object to record</param>
        internal void BackupUnusedActions(Object obj)
        {
            // Same gate as the list form; the object goes to the current record unchanged.
            if (allowBackup == false)
                return;

            currentRecord.BackupUnusedActions(obj);
        }

        /// <summary>
        /// Backup an object.
        /// </summary>
        /// <param name="obj">Object to record</param>
        /// <param name="replace">Whether an existing data entry is supposed to be replaced</param>
        internal void BackupData(Object obj, bool replace)
        {
            // Delegates with no modifier.
            BackupData(obj, Modifier.None, replace);
        }


        /// <summary>
        /// Backup data of a list.
        /// </summary>
        /// <typeparam name="T">Just BackupData it!</typeparam>
        /// <param name="objects">List or part of list to record</param>
        /// <param name="replace">Whether an existing data entry is supposed to be replaced</param>
        internal void BackupData<T>(List<T> objects, bool replace)
        {
            // Delegates with no modifier.
            BackupData(objects, Modifier.None, replace);
        }

        /// <summary>
        /// Backup an object.
        /// </summary>
        /// <param name="obj">Object to record.</param>
        /// <param name="modifier">Alt/Ctrl/Shift to identify individual actions on objects.</param>
        /// <param name="replace">Whether an existing data entry is supposed to be replaced.</param>
        internal void BackupData(Object obj, Modifier modifier, bool replace)
        {
            // Same gate as every other backup; see allowBackup.
            if (allowBackup == false)
                return;
            // Exceptions from the record are swallowed, so a snapshot that throws is simply not
            // kept and the edit goes on.
            try
            {
                // Replace overwrites data already held for the object instead of adding another
                // entry, per the parameter's description.
                if (replace)
                    this.currentRecord.ReplaceData(obj, modifier);
                else
                    this.currentRecord.BackupData(obj, modifier);
            }
            catch { }
        }

        /// <summary>
        /// Backup data of a list.
        /// </summary>
        /// <typeparam name="T">Just BackupData it!</typeparam>
        /// <param name="objects">List or part of list to record</param>
        /// <param name="modifier">Modifier to use for reflecting records</param>
        /// <param name="replace">Whether an existing data entry is supposed to be replaced</param>
        internal void BackupData<T>(List<T> objects, Modifier modifier, bool replace)
        {
            if (allowBackup == false)
                return;
            try
            {
                // List form of the same choice between replacing and adding, with exceptions
                // swallowed the same way.
                if (replace)
                    this.currentRecord.ReplaceData<T>(objects, modifier);
                else
                    this.currentRecord.BackupData<T>(objects, modifier);
            }
            catch { }
        }

        /// <summary>
        /// Handles action backup for resource changes.
        /// </summary>
        internal void BackupData()
        {
            if (this.allowBackup == false)
                return;

            // The current record refreshes its own data here; no objects are passed in.
            currentRecord.RefreshData();
        }

        /// <summary>
        /// Handles action backup for slider points.
        /// </summary>
        /// <param name="slider">The slider this belongs to</param>
        /// <param name="sliderPointIndex">Index of the slider point</param>
        /// <param name="sliderPoint">Position of the point</param>
        internal void BackupData(SliderOsu slider, int sliderPointIndex, Vector2 sliderPoint)
        {
            // Slider point data belongs only in a hit object record, so any other active record
            // type skips it.
            if (this.allowBackup == false || this.CurrentChangeType != ChangeType.HitObject)
                return;

            if (slider == null)
                return;

            // The cast relies on the active record being a HitObjectRecord whenever its type is
            // HitObject.
            HitObjectRecord record = (HitObjectRecord)currentRecord;

            // Packs the slider, point index and position into a single SliderPointData entry for
            // the record.
            HitObjectRecord.SliderPointData data = new HitObjectRecord.SliderPointData(slider, sliderPointIndex, sliderPoint);
            record.BackupData(data, true);
        }

        /// <summary>
        /// Handles action backup for slider points.
        /// </summary>
        /// <param name="slider">The slider this belongs to</param>
        /// <param name="sliderPointIndex">Index of the slider point</param>
        internal void BackupData(SliderOsu slider, int sliderPointIndex)
        {
            if (this.allowBackup == false || this.CurrentChangeType != ChangeType.HitObject)
                return;

            if (slider == null)
                return;

            HitObjectRecord record = (HitObjectRecord)currentRecord;

            // Same as the overload above, without a position.
            HitObjectRecord.SliderPointData data = new HitObjectRecord.SliderPointData(slider, sliderPointIndex);
            record.BackupData(data, true);
        }

        /// <summary>
        /// Handles action backup for the slider curve type.
        /// </summary>
        /// <param name="type">Curve type to record</param>
        internal void BackupData(CurveTypes type)
        {
            if (this.allowBackup == false || this.CurrentChangeType != ChangeType.HitObject)
                return;

            // The curve type goes through the base ChangeRecord overload with no modifier.
            ChangeRecord record = (HitObjectRecord)currentRecord;
            record.BackupData(type, Modifier.None);
        }

        // STATEMACHINE STUFF 
      
        /// <summary>
        /// Push a new state.
        /// </summary>
        private void pushState()
        {
            // No new state is made while pushes are suppressed, while a step is open, or while the
            // current state has recorded nothing, so empty states do not pile up.
            if (IgnorePush == true || StateDirty == true || (currentState != null && currentState.HasActions == false))
                return;

            // dirtySet remembers whether the editor was already dirty, so popState clears Dirty
            // again only if this step made it dirty.
            dirtySet = Dirty;
            Dirty = true;

            // Everything between the current element and the end of the history has to be removed when new data is stored.
            if (redoAllowed == true && currentRecordIndex >= 0)
            {
                // With redo available, the steps from currentRecordIndex to the end are set aside
                // and cut; for example 5 steps at index 2 move steps 2, 3 and 4 into HistoryBackup
                // and leave 0 and 1.
                backupRecords();

                HistoryRecord.RemoveRange(currentRecordIndex, HistoryRecord.Count - currentRecordIndex);
            }

            // The ChangeState constructor also clears currentRecord and StateDirty on this
            // manager.
            currentState = new ChangeState(this);

            // Store new index
            currentRecordIndex = HistoryRecord.Count;
            // The new state's index equals the count before adding, so it is always the last
            // entry.
            HistoryRecord.Add(currentState);

            // A fresh step can be undone and nothing lies ahead to redo.
            UndoAllowed = true;
            RedoAllowed = false;
        }

        /// <summary>
        /// Pop an incomplete state. Only works if the state has yet to finish, so be wary.
        /// </summary>
        private void popState()
        {
            // Acts only with an open state and a non-empty history.
            if (currentState == null || HistoryRecord.Count == 0)
                return;

            // Closes the step so a later BeginAction can start a new one.
            StateDirty = false;

            // We have to reset Dirty only if Dirty was false when we started
            if (dirtySet == false)
                Dirty = false;

            // Takes the popped state's own position, which after pushState is the last index.
            currentRecordIndex = HistoryRecord.IndexOf(currentState);

            // Since the last state has been removed, 
            HistoryRecord.Remove(currentState);
            currentState = null;
            currentRecord = null;

            // The index is clamped after removal; for example with 4 steps and the last one
            // popped, index 3 becomes 2.
            if (HistoryRecord.Count > 0)
            {
                // Keep record index in bounds(since the last element generally is removed here, this does happen regularly)
                if (currentRecordIndex >= HistoryRecord.Count)
                    currentRecordIndex = HistoryRecord.Count - 1;
            }
            else
                currentRecordIndex = -1;

            // Brings back any steps pushState set aside, after cutting everything past
            // currentRecordIndex; HistoryBackup ends empty.
            restoreBackup();

            if (currentRecordIndex >= 0)
            {
                currentState = HistoryRecord[currentRecordIndex];

                // A state with undoable actions leaves redo open only if steps follow it;
                // otherwise undo depends on an earlier step existing and redo stays on.
                if (currentState.CanUndo)
                {
                    UndoAllowed = true;
                    RedoAllowed = (currentRecordIndex < HistoryRecord.Count - 1);
                }
                else
                {
                    // Hm, this requires CanUndo to work, which can be disabled on testing, which busts it, which is an endless loop
                    UndoAllowed = (currentRecordIndex > 0);
                    RedoAllowed = true;
                }
            }
            else
            {
                // An empty history disables both directions.
                UndoAllowed = RedoAllowed = false;
            }
        }

        /// <summary>
        /// Backup records for redoing
        /// </summary>
        private void backupRecords()
        {
            // Nothing is set aside without a valid index and some history.
            if (currentRecordIndex < 0 || HistoryRecord.Count == 0)
                return;

            // Stacks store things backwards lol
            HistoryBackup.Clear();
            // Pushes from the end down to currentRecordIndex, so that state ends on top and
            // popping later re-adds them in their original order.
            for (int i = HistoryRecord.Count - 1; i >= currentRecordIndex; --i)
            {
                HistoryBackup.Push(HistoryRecord[i]);
            }
        }

        /// <summary>
        /// Restore backup states
        /// </summary>
        private void restoreBackup()
        {
            // Get rid of any backup data
            int remove = currentRecordIndex + 1;
            // Every state after currentRecordIndex is cut before the set-aside ones are re-added,
            // so they follow it directly.
            if (remove < HistoryRecord.Count)
                HistoryRecord.RemoveRange(remove, HistoryRecord.Count - remove);

            // Restore states
            while (HistoryBackup.Count > 0)
                HistoryRecord.Add(HistoryBackup.Pop());

            // A history refilled from backup with no valid index points at its first step.
            if (HistoryRecord.Count > 0 && currentRecordIndex < 0)
                currentRecordIndex = 0;

            // Redo is on whenever the index lies inside the list, even if no backup was restored.
            RedoAllowed = (currentRecordIndex >= 0 && currentRecordIndex < HistoryRecord.Count);
        }

        /// <summary>
        /// Clear all records and states
        /// </summary>
        internal void HistoryClear()
        {
            // Undo and Redo then return at once, because any index fails the bounds check against
            // the empty list.
            HistoryRecord.Clear();
            HistoryBackup.Clear();

            // Fires the availability events so listeners see both directions turn off.
            UndoAllowed = false;
            RedoAllowed = false;
        }

        // Main functions

        /// <summary>
        /// Undo changes
        /// </summary>
        internal void Undo()
        {
            try
            {
                // Editor-side cleanup runs only while the game is in edit mode.
                if (GameBase.Mode == OsuModes.Edit)
                {
                    // Finish drag actions but handle them only if they did anything
                    if (this.Editor.CurrentMode == EditorModes.Compose)
                    {
                        // A running compose drag is settled first; if it moved anything or
                        // placement objects remain, breaks are flagged for rechecking.
                        this.Editor.Compose.HandleDrag(false);

                        if (this.Editor.Compose.resetDrag || this.Editor.Compose.HasPlacementObjects())
                        {
                            this.Editor.BreakDirty = true;
                            this.Editor.CheckInvalidBreaks = true;
                        }
                    }

                    // Breaks are updated before the history is touched.
                    this.Editor.UpdateBreaks(true);
                }

                // Finish actions if you might have left one running.
                if (StateDirty == true)
                {
                    // No way current batch is running at this point, so don't check for it, just go on
                    AllowBatch = false;

                    // A step left open is closed first so it becomes the step that is undone;
                    // AllowFinish and AllowBatch are forced because FinishAction would otherwise
                    // return early.
                    AllowFinish = true;
                    FinishAction(false, false);
                }

                // An index outside the history, including -1 for an empty one, means there is
                // nothing to undo.
                if (currentRecordIndex < 0 || currentRecordIndex >= HistoryRecord.Count) // Can't undo if this is the state
                    return;

                currentState = HistoryRecord[currentRecordIndex];

                // A state with no undoable actions is taken as already undone, so the step before
                // it is undone instead; at index 0 nothing happens.
                if (!currentState.CanUndo)
                {
                    // False positive? Go back to old state and do it.
                    if (currentRecordIndex - 1 < 0)
                        return;

                    --currentRecordIndex;
                    currentState = HistoryRecord[currentRecordIndex];
                }

                // Set before restoring so the edits RestoreState makes are not recorded by
                // PushAction, BeginAction or the backups.
                StateChangeInProgress = true;

                // Restore data
                currentState?.RestoreState(true);

                // The index stays on the restored step; a later Undo relies on that state no
                // longer reporting CanUndo in order to move to the step before it.
                UndoAllowed = (currentRecordIndex > 0);
                RedoAllowed = true;
            }
            catch(Exception e)
            {
                // Exceptions are logged and swallowed; the flag reset below runs either way.
                osu_common.Helpers.Logger.Log("Encountered an exception. " + e, osu_common.Helpers.LoggingTarget.Runtime);
            }

            // Cleared outside the try, so a failed restore does not leave recording switched off.
            StateChangeInProgress = false;
        }
        
        /// <summary>
        /// Redo changes
        /// </summary>
        internal void Redo()
        {
            // Redo returns before any editor cleanup when the index lies outside the history.
            if (currentRecordIndex < 0 || currentRecordIndex >= HistoryRecord.Count) // Can't redo if this is the state
                return;

            // Finish drag actions
            if (GameBase.Mode == OsuModes.Edit)
                this.Editor.FinishBreakDrag(true);

            // Finish actions if you might have left one running.
            if (StateDirty == true)
            {
                // No way current batch is running at this point, so don't check for it, just go on
                AllowBatch = false;

                AllowFinish = true;
                // Closes an open step first, as in Undo, with batching and finishing forced on.
                FinishAction(false, false);
            }


            currentState = HistoryRecord[currentRecordIndex];

            // A state that can still be undone has not been undone, so the step after it is the
            // one to redo; on the last step there is nothing to redo.
            if (currentState.CanUndo)
            {
                // Fine, you wanted to redo because no undo was possible.
                if (currentRecordIndex + 1 >= HistoryRecord.Count)
                    return;

                ++currentRecordIndex;
                currentState = HistoryRecord[currentRecordIndex];
            }

            // Recording is suppressed while the state reapplies its data.
            StateChangeInProgress = true;

            // Restore data
            currentState?.RestoreState(false);

            UndoAllowed = true;

            // Redo stays available while further steps follow; for example index 3 of 5 steps
            // allows another redo.
            RedoAllowed = (currentRecordIndex < HistoryRecord.Count - 1);

            StateChangeInProgress = false;
        }

        /// <summary>
        /// Holds the state of a single change.
        /// </summary>
        protected sealed class ChangeState
        {
            /// <summary>
            /// Holds the ChangeManager owning this state.
            /// </summary>
            internal ChangeManager ActiveManager;

            /// <summary>
            /// List of all individual element/property/variable/etc changes a Change allows.
            /// </summary>
            private List<ChangeRecord> changeRecord;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="manager">ChangeManager owning this state.</param>
            internal ChangeState(ChangeManager manager)
            {
                // The state clears the manager's active record and open-step flag, so a new state
                // always starts with no record selected.
                this.ActiveManager = manager;
                this.ActiveManager.currentRecord = null;
                this.ActiveManager.StateDirty = false;

                // Records are kept in creation order, which is also the order RestoreState applies
                // them.
                this.changeRecord = new List<ChangeRecord>();
            }

            /// <summary>
            /// Adds a new record type to this state.
            /// </summary>
            /// <param name="_type">Type to be added</param>
            /// <returns>Record that was added</returns>
            internal ChangeRecord AddRecord(ChangeType _type)
            {
                // Ignored types get no record and the caller receives null.
                if (this.ActiveManager.ignoreChange[(byte)_type] == true)
                    return null;

                changeRecord.Add(ChangeRecord.CreateRecord(_type, ActiveManager));
                // Returns the record just added, which is the last entry.
                return changeRecord[this.RecordCount - 1];
            }

            /// <summary>
            /// Deletes a change type from the state.
            /// </summary>
            /// <param name="_type">Type to be deleted</param>
            internal void DeleteRecord(ChangeType _type)
            {
                // Removes the first record of that type; when none exists the search yields null
                // and nothing is removed.
                changeRecord.Remove(FindRecord(_type));
            }

            /// <summary>
            /// Finds a change record in this state.
            /// </summary>
            /// <param name="_type">Type to find</param>
            /// <returns>True if the type is in the state, false otherwise</returns>
            internal bool ContainsRecord(ChangeType _type)
            {
                return changeRecord.Find(delegate(ChangeRecord r)
                {
                    return r.StoreType == _type;
                }) != null;
            }

            /// <summary>
            /// Finds a change record in this state and returns its index.
            /// </summary>
            /// <param name="_type">Type to find</param>
            /// <returns>Index of the record</returns>
            internal int FindRecordIndex(ChangeType _type)
            {
                return changeRecord.FindIndex(delegate(ChangeRecord r)
                {
                    return r.StoreType == _type;
                });
            }

            /// <summary>
            /// Finds a change record in this state.
            /// </summary>
            /// <param name="_type">Type to find</param>
            /// <returns>Record pointer</returns>
            internal ChangeRecord FindRecord(ChangeType _type)
            {
                // updateCurrentRecord adds a record only when this search finds none, so each type
                // has a single record per state.
                return changeRecord.Find(delegate(ChangeRecord r)
                {
                    return r.StoreType == _type;
                });
            }

            /// <summary>
            /// Returns the record at the given index
            /// </summary>
            /// <param name="index">Index to return</param>
            /// <returns>Record pointer or null</returns>
            internal ChangeRecord GetRecord(int index)
            {
                // Indices past the end give null, which is what ends the loop in
                // RemoveUnchangedRecords.
                if (changeRecord.Count <= index)
                    return null;

                return changeRecord[index];
            }

            /// <summary>
            /// State getter: Checks if this state contains any record and thus is not empty.
            /// </summary>
            internal bool HasRecords
            {
                get { return (changeRecord.Count > 0); }
            }

            /// <summary>
            /// State getter: Checks if this state has any actions on its changes.
            /// </summary>
            internal bool HasActions
            {
                // True when any record holds actions; pushState uses it to decide whether a new
                // state is needed.
                get { return (changeRecord.Find(delegate(ChangeRecord r) { return r.HasActions; }) != null); }
            }

            /// <summary>
            /// State getter: Checks if this state contains any record that has an undoable action.
            /// </summary>
            internal bool CanUndo
            {
                // True when any record has actions counted by GetActionCount(true); Undo, Redo and
                // popState read it to choose which step to restore.
                get { return (changeRecord.Find(delegate(ChangeRecord r) { return r.GetActionCount(true) > 0; }) != null); }
            }

            /// <summary>
            /// State getter: Records in this state.
            /// </summary>
            internal int RecordCount
            {
                get { return changeRecord.Count; }
            }

            /// <summary>
            /// Checks if state contains a given record.
            /// </summary>
            internal bool Contains(ChangeRecord state)
            {
                return changeRecord.Contains(state);
            }

            /// <summary>
            /// Checks if the state has a certain action for one of its records.
            /// </summary>
            /// <param name="type">Record type to check</param>
            /// <param name="action">Action to look for</param>
            /// <returns>True if this record has the action, false otherwise</returns>
            internal bool HasAction(ChangeType type, ActionType action)
            {
                ChangeRecord record = FindRecord(type);
                // A missing record counts as not having the action.
                return (record != null) ? record.HasAction(action) : false;
            }

            /// <summary>
            /// Restores the state to either undo or redo itself.
            /// </summary>
            /// <param name="undoState">True if undoing, false if redoing</param>
            internal void RestoreState(bool undoState)
            {
                // Go through all records in this state and undo/redo changes
                foreach (ChangeRecord record in changeRecord)
                {
                    // Types ignored now are skipped even if they were recorded earlier.
                    if (ActiveManager.ignoreChange[(byte)record.StoreType] == true)
                        continue;

                    osu_common.Helpers.VoidDelegate method;
                    // UndoAction or RedoAction is chosen as a delegate so both directions share
                    // one loop.
                    if (undoState)
                        method = record.UndoAction;
                    else
                        method = record.RedoAction;

                    // Each record's failure is swallowed, so the remaining records are still
                    // restored.
                    try
                    {
                        method();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            /// <summary>
            /// Mothod to remove unchanged records.
            /// </summary>
            /// <returns>Amount of removed records</returns>
            internal int RemoveUnchangedRecords()
            {
                // Remove all unchanged actions, delete records which are unchanged
                int curr = 0;
                // Walks by index without advancing after a deletion, since removing a record
                // shifts the next one into the same slot; for example deleting record 0 of 3 makes
                // the old record 1 the new record 0.
                int removed = 0;

                ChangeRecord record = GetRecord(curr);
                while (record != null)
                {
                    // Unchanged actions are pruned first, so a record is deleted only when nothing
                    // within it changed.
                    record.RemoveUnchangedActions();

                    if (!record.HasActions)
                    {
                        ++removed;
                        // Deleting by type removes this very record, as each type appears once per
                        // state.
                        DeleteRecord(record.StoreType);
                    }
                    else
                    {
                        ++curr;
                    }

                    record = GetRecord(curr);
                }

                // FinishAction ignores this count and reads HasRecords instead.
                return removed;
            }
        }
    }
}
