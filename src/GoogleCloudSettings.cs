/*
 * Unity asset that holds the app's service address and secret.
 */
using UnityEngine;

public class GoogleCloudSettings : ScriptableObject
{
    public string AppAddress; 
    public string AppSecret; 
}
