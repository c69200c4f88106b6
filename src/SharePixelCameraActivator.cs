/*
 * Turns the share pixel camera on while this component is enabled, and off again when it is
 * disabled.
 */
using UnityEngine;

public class SharePixelCameraActivator : MonoBehaviour
{
    void OnEnable()
    {
        RRApplication.Instance.CameraMode.EnableSharePixelCamera(true);
    }

    void OnDisable()
    {
        RRApplication.Instance.CameraMode.DisableSharePixelCamera();
    }
}
