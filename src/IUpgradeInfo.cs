/*
 * An empty component: its Start and Update hooks do nothing, and it holds no state.
 */
using UnityEngine;
using Stability.Game;
using Stability.Level;

public class IUpgradeInfo : MonoBehaviour 
{
  // Use this for initialization
  void Start () 
  {
  }
	
  // Update is called once per frame
  void Update ()
  {
	  
  }
}
