/*
 * Keeps the backup state of an editor action that changes storyboard events and their
 * transformations. BackupData routes each object by its runtime type into one of three lists or to
 * the base Action, and every first-time entry marks the action active, calls SetBackupData and
 * resets newObjectCount. Subclasses call Initialize before using the offset lists, then use
 * selectEvent and RefreshEventList to update the Design editor's selection and event list.
 */
using System;
using System.Collections.Generic;
using osu.GameModes.Edit.Records;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjectManager;
using osu.Graphics.Sprites;
using osu_common.Bancho.Objects;

namespace osu.GameModes.Edit.Records
{
	public abstract class EventAction : Action
	{
		internal List<Transformation> transformations;
		internal List<EventRecord.TransformationData> addedTransformations;
		internal List<EventRecord.TransformationData> removedTransformations;

		/// <summary>
		/// startOffsets and endOffsets stay null until a subclass calls Initialize.
		/// </summary>
		protected List<int> startOffsets;
		protected List<int> endOffsets;

		internal EventAction(EventRecord record, Modifier mod)
			: base(record, mod)
		{
			transformations = new List<Transformation>();
			addedTransformations = new List<EventRecord.TransformationData>();
			removedTransformations = new List<EventRecord.TransformationData>();
		}

		internal override void BackupData(object obj, Modifier mod)
		{
			// Anything other than a Transformation or TransformationData goes to the base class.
			if (obj is Transformation)
				backupTransformation((Transformation) obj);
			else if (obj is EventRecord.TransformationData)
				backupTransformationData((EventRecord.TransformationData) obj);
			else
				base.BackupData(obj, mod);
		}

		private void backupTransformation(Transformation t)
		{
			// Repeated backups of the same transformation change nothing, not even newObjectCount.
			if (!transformations.Contains(t))
			{
				IsActive = true;
				transformations.Add(t);
				SetBackupData();
				newObjectCount = 0;
			}
		}

		private void backupTransformationData(EventRecord.TransformationData data)
		{
			if (data == null) return;
			// EventAddTransformation records into addedTransformations, EventRemoveTransformation into
			// removedTransformations; any other Type throws.
			switch (Type)
			{
				case ActionType.EventAddTransformation:
					if (!addedTransformations.Contains(data))
					{
						IsActive = true;
						addedTransformations.Add(data);
						SetBackupData();
						newObjectCount = 0;
					}
					break;
				case ActionType.EventRemoveTransformation:
					if (!removedTransformations.Contains(data))
					{
						IsActive = true;
						removedTransformations.Add(data);
						SetBackupData();
						newObjectCount = 0;
					}
					break;
				default:
					throw new NotImplementedException();
			}
		}

		protected void Initialize()
		{
			startOffsets = new List<int>();
			endOffsets = new List<int>();
		}

		internal void selectEvent(Event e)
		{
			// Outside edit mode the selection is left untouched.
			if (GameBase.Mode != OsuModes.Edit) return;
			ActiveManager.Editor.Design.selectedEvent = e;
			ActiveManager.Editor.Design.SetSelectedEvent(e, false);
		}

		protected void RefreshEventList()
		{
			var editor = ActiveManager.Editor;
			if (HasModifier(Modifier.SelectedEvent) && editor.CurrentMode == EditorModes.Design)
			{
				var se = editor.Design.selectedEvent;
				// The selection is cleared when the selected event is among the stored objects.
				if (se != null && defaultStorage.Contains(se)) editor.SelectNone();
				editor.Design.EventList.UpdateRequired = true;
			}
		}
	}
}
