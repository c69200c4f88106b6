/*
 * Scene component that publishes itself as the static Instance on Awake, clears it on destroy, and
 * gets its UI navigation context manager from its transform.
 */
using UnityEngine;
using Branevia.HorizonChase.UINavigation.Context;

public class RRScene : MonoBehaviour 
{	
	public static RRScene Instance
	{
		get;
		private set;
	}
	
	public UINavContextManager UIContextManager
	{
		get; 
		private set;
	}
	
	void Awake()
	{
		Instance = this;

		Initialize();
	}
	
	void OnDestroy() 
	{
		Instance = null;
	}
	
	void Initialize()
	{
		UIContextManager = ComponentFactory<UINavContextManager>.Get( transform );
	}
}
