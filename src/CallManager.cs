/*
 * Indexes child EventTriggers, inactive ones included, whose GameObject names contain "_call", and
 * fires one by name as both a click and a submit; unknown names are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class CallManager 
{
	Dictionary<string, EventTrigger> m_calls;
	
	public CallManager(GameObject p_parentGO)
	{
		m_calls = new Dictionary<string, EventTrigger>();
		foreach (EventTrigger l_call in p_parentGO.GetComponentsInChildren<EventTrigger>(true))
		{
			if (l_call.name.Contains("_call"))
			{
				// Two triggers sharing a name make Add throw here.
				m_calls.Add(l_call.name, l_call);
			}
		}
	}
	
	public void Call(string p_callName)
	{
		if(m_calls.ContainsKey(p_callName))
		{
			m_calls[p_callName].OnPointerClick(null);
			m_calls[p_callName].OnSubmit(null);
		}
	}
}
