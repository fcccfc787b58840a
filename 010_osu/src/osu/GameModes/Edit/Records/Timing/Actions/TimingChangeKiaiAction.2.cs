/*
 * Saves the kiai flag of each changed control point and undoes or redoes a kiai change by swapping
 * stored and live flags.
 */
using System.Collections.Generic;
using osu.Audio;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
	internal sealed class TimingChangeKiaiAction : TimingAction
	{
		internal TimingChangeKiaiAction(TimingRecord record, Modifier mod) : base(record, mod)
		{
			Type = ActionType.ChangeKiai;
		}

		internal override bool SetBackupData()
		{
			// Without new data this throws rather than returning false.
			if(!hasNewData)
				throw new NotEnoughObjectsException(Strings.EditNotEnoughKiai);

			if(initializeStorage)
				kiaiValues = new List<bool>();

			// Stored flags line up by index with changedObjects, as HasChange and ChangeState
			// assume.
			BackupData((p) => kiaiValues.Add(p.KiaiMode));

			return true;
		}

		internal override void RemoveBackupData()
		{
			removeList.Add(kiaiValues);

			base.RemoveBackupData();
		}

		internal override bool HasChange
		{
			get
			{
				int index = 0;
				foreach(ControlPoint p in changedObjects)
				{
					if(p.KiaiMode != kiaiValues[index])
						return true;
					index++;
				}

				return false;
			}
		}

		/// <summary>
		/// Swapping means a second call restores the first state; undoState is unused.
		/// </summary>
		internal override void ChangeState(State undoState)
		{
			int index = 0;
			foreach(ControlPoint p in changedObjects)
			{
				bool oldValue = p.KiaiMode;

				p.KiaiMode = kiaiValues[index];

				kiaiValues[index] = oldValue;

				index++;
			}
		}
	}
}
