/*
 * Keeps, for one input target, lists of handler delegates grouped by event type. Bind, Unbind and
 * Invoke all look up the list through getEventList, which creates a list on first use. Invoke
 * calls handlers from the most recently bound backwards and stops at the first one that reports it
 * handled the event.
 */
#region using directives
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics;
#endregion

namespace osu.Input
{
	//InputQueue element
	internal sealed class InputTarget
	{
		internal InputTargetPriority Priority;
		internal List<InputEventList> eventLists = new List<InputEventList>();

		internal bool Enabled = true;

		internal InputTarget(InputTargetPriority priority, bool enabled = true)
		{
			Priority = priority;
			Enabled = enabled;
		}

		internal void Bind(InputEventType eventType, InputHandlerDelegate del)
		{
			InputEventList el = getEventList(eventType);

			if (el == null) return;

			// Removing before adding keeps each delegate in the list at most once. Rebinding an
			// existing delegate moves it to the end, so Invoke tries it first.
			el.BindList.Remove(del);
			el.BindList.Add(del);
		}

		internal void Unbind(InputEventType eventType, InputHandlerDelegate del)
		{
			InputEventList el = getEventList(eventType);

			if (el == null) return;

			el.BindList.Remove(del);
		}

		internal bool Invoke(InputEventType eventType)
		{
			if (!Enabled) return false;

			InputEventList el = getEventList(eventType);

			if (el == null) return false;

			// Each handler is called with two null arguments and its result is cast to bool. A
			// true result stops the loop, so earlier bindings never see the event.
			for (int i = el.BindList.Count - 1; i >= 0; i--)
				if ((bool)el.BindList[i].DynamicInvoke(null, null))
					return true;

			return false;
		}

		//Get cached EventList for specified type
		private InputEventList getEventList(InputEventType eventType)
		{
			// The lookup is a linear search. An unknown type gets a new empty list, so even Unbind
			// or Invoke adds an entry.
			InputEventList el = eventLists.Find(h => h.Type == eventType);

			if (el == null)
				eventLists.Add(el = new InputEventList(eventType));

			return el;
		}

		//Contains a list of bound events
		internal sealed class InputEventList
		{
			internal List<InputHandlerDelegate> BindList = new List<InputHandlerDelegate>();
			internal InputEventType Type;

			public InputEventList(InputEventType type)
			{
				Type = type;
			}
		}
	}
}
