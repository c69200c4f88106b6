/*
 * Adds, detaches and clears parameterless callbacks on a Unity EventTrigger, wrapping each
 * UnityAction with Encapsulate so it fits the BaseEventData callback the trigger's entries take. A
 * null trigger makes every method a no-op.
 */
using UnityEngine.EventSystems;
using UnityEngine.Events;

public static class EventTriggerExtensionMethods
{
	public static void ClearTriggers(this EventTrigger p_trigger, params EventTriggerType[] p_types)
	{
		if (p_trigger != null)
		{
			for (int i = 0; i < p_types.Length; i++)
			{
				// RemoveAll runs the predicate before the next iteration, so capturing i reads the
				// current type; every entry with that event ID is dropped, duplicates included.
				p_trigger.triggers.RemoveAll((EventTrigger.Entry a) => a.eventID == p_types[i]);
			}
		}
	}

	public static void AddTrigger(this EventTrigger p_trigger, EventTriggerType p_type, params UnityAction[] p_onTrigger)
	{
		if (p_trigger != null)
		{
			for (int i = 0; i < p_onTrigger.Length; i++)
			{
				if (p_onTrigger[i] != null)
				{
					EventTrigger.Entry entry = new EventTrigger.Entry();
					entry.eventID = p_type;
					entry.callback.AddListener(p_onTrigger[i].Encapsulate<BaseEventData>());
					p_trigger.triggers.Add(entry);
				}
			}
		}
	}

	public static void RemoveTrigger(this EventTrigger p_trigger, EventTriggerType p_type, params UnityAction[] p_onTrigger)
	{
		if (p_trigger == null)
		{
			return;
		}
		for (int i = 0; i < p_trigger.triggers.Count; i++)
		{
			EventTrigger.Entry entry = p_trigger.triggers[i];
			if (entry.eventID == p_type)
			{
				for (int j = 0; j < p_onTrigger.Length; j++)
				{
					entry.callback.RemoveListener(p_onTrigger[j].Encapsulate<BaseEventData>());
				}
			}
		}
	}
}
