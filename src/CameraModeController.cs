/*
 * Switches the retro pixel camera (from the profile at start, and from the options) and the pixel
 * camera used while sharing a result. Each is a camera object turned on or off. In a race the
 * retro camera follows the race camera with its angles snapped to the configured steps.
 */
using UnityEngine;

public class CameraModeController : MonoBehaviour
{
	[SerializeField]
	private GameObject m_pixelCamera;
	[SerializeField]
	private GameObject m_sharePixelCamera;

	private void Awake()
	{
		if (m_pixelCamera == null)
		{
			m_pixelCamera = CreateCamera("PixelCamera");
		}
		if (m_sharePixelCamera == null)
		{
			m_sharePixelCamera = CreateCamera("SharePixelCamera");
		}
	}

	private void Start()
	{
		EnablePixelCamera(UserProfilePersistence.Instance.UserProfile.PixelCameraOn);
	}

	private GameObject CreateCamera(string p_name)
	{
		GameObject cameraObject = new GameObject(p_name);
		cameraObject.transform.SetParent(transform, false);
		cameraObject.SetActive(false);
		return cameraObject;
	}

	public void EnablePixelCamera(bool p_enable)
	{
		m_pixelCamera.SetActive(p_enable);
		Debug.Log("[CameraModeController] Retro pixel camera " + (p_enable ? "on" : "off"));
	}

	private void LateUpdate()
	{
		CameraMovementController raceCamera = FindObjectOfType<CameraMovementController>();
		if (!m_pixelCamera.activeSelf || raceCamera == null || RRApplication.Instance == null)
		{
			return;
		}
		GlobalConfiguration configuration = RRApplication.Instance.Configuration;
		Vector3 angles = raceCamera.transform.eulerAngles;
		m_pixelCamera.transform.position = raceCamera.transform.position;
		m_pixelCamera.transform.rotation = Quaternion.Euler(Snap(angles.x, configuration.RetroPitchAngleSnap), Snap(angles.y, configuration.RetroYawAngleSnap), Snap(angles.z, configuration.RetroRollAngleSnap));
	}

	private static float Snap(float p_angle, float p_step)
	{
		return p_step > 0f ? Mathf.Round(p_angle / p_step) * p_step : p_angle;
	}

	public void EnableSharePixelCamera(bool p_enable)
	{
		m_sharePixelCamera.SetActive(p_enable);
	}

	public void DisableSharePixelCamera()
	{
		EnableSharePixelCamera(false);
	}
}
