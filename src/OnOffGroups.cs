/*
 * A serializable pair of object lists switched together: Enable shows the first list and hides the
 * second, and DisableButton hides only the named entries of the first list.
 */
using UnityEngine;
using System.Collections.Generic;
using Branevia.HorizonChase.UINavigation.UIAction;

[System.Serializable]
public class OnOffGroups 
{
	public UINavControl NavControl;
	public List<GameObject> ActivateList;
	public List<GameObject> DeactivateList;
			
	/// <summary>
	/// Activation runs before deactivation, so an object in both lists ends up inactive.
	/// </summary>
	public void Enable()
	{
		for(int i = 0; i <ActivateList.Count; i++)
		{
			ActivateList[i].SetActive(true);
		}		
		for(int i = 0; i <DeactivateList.Count; i++)
		{
			DeactivateList[i].SetActive(false);
		}	
	}
	
	public void DisableButton()
	{
		for(int i = 0; i <ActivateList.Count; i++)
		{
			// A case-sensitive substring test on the GameObject name; other entries are left as
			// they are.
			if(ActivateList[i].name.Contains("_button_"))
			{
				ActivateList[i].SetActive(false);
			}
		}		
	}
}
