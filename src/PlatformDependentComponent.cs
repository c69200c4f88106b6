/*
 * Deactivates its GameObject in LateUpdate unless the platform check passes. The check reads only
 * the Android flag, so the other inspector flags do not affect it.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

public class PlatformDependentComponent : MonoBehaviour
{
    #region Inspector properties
    public bool Windows;
    public bool MacOS;
    public bool Linux;
    public bool WebPlayer;
    public bool Wii;
    public bool iOS;
    public bool Android;
    public bool PS3;
    public bool PS4;
    public bool Xbox360;
    public bool XboxOne;
    public bool Blackberry;
    public bool Tizen;
    public bool WindowsPhone8;
    public bool WindowsStore;
    public bool WebGL;
    public bool Vita;
    #endregion

    #region MonoBehaviour methods
    private void LateUpdate()
    {
        if(!this.AvailableForCurrentPlatform())
        {
            // A deactivated object stops getting LateUpdate, so nothing here turns it back on.
            this.gameObject.SetActive(false);
        }
    }
    #endregion

    private Boolean AvailableForCurrentPlatform()
    {
        return this.Android;
    }
}
