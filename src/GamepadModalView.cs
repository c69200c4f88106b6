/*
 * Offers gamepad input when a device is attached and walks the player through a short connecting
 * sequence. An attached device queues a yes/no modal. Choosing yes switches the saved input to
 * controller when any device exists and queues an Ok success modal at the priority right after the
 * gamepad-found one, held back by a before-show callback. That callback runs BeforeNextModalCR,
 * which plays the connecting popup through CallManager and finally calls ModalManager.Acknowledge,
 * letting the success modal appear.
 */
using System.Collections;
using System.Collections.Generic;
using Branevia.HorizonChase.UINavigation;
using Branevia.HorizonChase.UINavigation.Context;
using InControl;
using UnityEngine;
using UnityEngine.UI;


public class GamepadModalView : MonoBehaviour
{
	#region Consts

	const string GAMEPAD_DETECTED = "gamepad_detected";
	const string GAMEPAD_CONNECT = "gamepad_connect";
	const string GAMEPAD_SUCCESS = "successful_description";

	const string SHOW_CONNECTING_POPUP = "_call_in_connecting_to_gamepad";
	const string HIDE_CONNECTING_POPUP = "_call_out_connecting_to_gamepad";

	#endregion // Consts

	#region Private structure

	[System.Serializable]
	class GamepadModal
	{
		public GameObject YesButton;
		public GameObject NoButton;
		public GameObject OkButton;
		public Text Text;
	}

	#endregion // Private structure

	#region Serializable

    [SerializeField] InputSelectionView m_inputSelectionView;
    [SerializeField] GamepadModal m_modal;

    #endregion // Serializable

    #region Private members

    private CallManager m_callManager;

    private UnityEngine.EventSystems.EventTrigger.Entry m_onConfirmEntry;
    private UnityEngine.EventSystems.EventTrigger.Entry m_onDenyEntry;

	#endregion // Private members

	#region Initialization

	void Awake()
	{
		m_callManager = new CallManager(gameObject);
		// The InputManager event is static, so OnDestroy removes this handler to keep it from
		// calling into a destroyed view.
		InputManager.OnDeviceAttached += OnDeviceAttached;
	}

	void OnDestroy()
	{
		InputManager.OnDeviceAttached -= OnDeviceAttached;
	}

	#endregion // Initialization

	#region Public methods

	public void ShowGamepadModal()
	{
		string l_title = TextLocalization.Localize(GAMEPAD_DETECTED);
		string l_description = TextLocalization.Localize(GAMEPAD_CONNECT);
		// The null fourth argument selects the yes/no overload, with no action for the no button.
		ModalManager.AddModal(l_title, l_description, OnConfirm, null, ModalManager.GamepadFoundPriority);
	}

	#endregion // Public methods

	#region Private methods

	private void OnDeviceAttached(InputDevice p_device)
	{
		ShowGamepadModal();
	}

	private void OnConfirm()
	{
		AssignControllerInput();

		string l_title = TextLocalization.Localize(GAMEPAD_DETECTED);
		string l_description = TextLocalization.Localize(GAMEPAD_SUCCESS);
		// Here the int fourth argument selects the Ok overload with no click action, and the
		// lambda becomes the before-show callback.
		ModalManager.AddModal(l_title, l_description, null, ModalManager.GamepadConnectedPriority, () => StartCoroutine(BeforeNextModalCR()));
	}

	private void AssignControllerInput()
	{
        // The input type stays unchanged when no device is connected, though the success modal is
        // still queued.
        if (InputManager.Devices.Count > 0)
        {
            m_inputSelectionView.SaveInputType(EInputType.Controller);
            m_inputSelectionView.EnableControllerToggle(true);
            m_inputSelectionView.ToggleChosenInput();
        }
	}

	#endregion Private methods
	
	#region Coroutines

	private IEnumerator BeforeNextModalCR()
	{
		// Wait a frame so the messaging context is picked up.
		yield return null;
		
		// call "connecting to gamepad!" popup.
		m_callManager.Call(SHOW_CONNECTING_POPUP);

		// Wait random seconds.
		yield return new WaitForSeconds(Random.value * 2f);

		// call "close connecting!" popup.
		m_callManager.Call(HIDE_CONNECTING_POPUP);

		// Wait a beat for the popup to vanish.
		yield return new WaitForSeconds(0.25f);

		// Clear the modal, will move on to next.
		ModalManager.Acknowledge();
	}

	#endregion // Coroutines
}
