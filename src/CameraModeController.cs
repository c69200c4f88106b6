/*
 * Switches the retro pixel camera (from the profile at start, and from the options) and the pixel
 * camera used while sharing a result. Each is a camera object turned on or off.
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
