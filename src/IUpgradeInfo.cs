/*
 * An empty component: its Start and Update hooks do nothing, and it holds no state.
 */
using UnityEngine;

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
