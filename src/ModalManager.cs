/*
 * Shows one modal popup at a time from a queue ordered by priority, through a single scene
 * instance reached by static methods. AddModal inserts a message and enables the component. Once
 * ActivateSystem has finished its frame wait, Update activates the popup root and shows the next
 * message; when nothing is showing or pending, it deactivates the root and disables itself. A
 * message with a before-show callback holds the queue until Acknowledge is called. A button click
 * runs the message's action and plays the popup animation in reverse, and the background too when
 * the queue is empty; the next message waits until that reverse animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using Branevia.HorizonChase.UINavigation.Context;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

using Branevia.DoctorAudio;


public class ModalManager : MonoBehaviour
{
	#region Consts

	/// <summary>
	/// Lower values are shown first; int.MinValue places cup unlocks ahead of every other priority.
	/// </summary>
	public const int CupUnlockedPriority = int.MinValue;
	public const int GamepadFoundPriority = -10;
	public const int GamepadConnectedPriority = -9;
	public const int NormalPriority = 1;
	public const int TutorialPriority = 2;

	private const string MODAL_ANIM = "pop_up_in";
	private const string BG_ANIM = "pop_up_bg_in";

	#endregion //Consts

    [System.Serializable]
    private class ModalView
    {
	    public GameObject Root;
	    public Text Title;
	    public Text Description;
	    public Animation Animation;

	    public GameObject YesRoot;
	    public EventTrigger YesTrigger;
	    public GameObject NoRoot;
	    public EventTrigger NoTrigger;
	    public GameObject OkRoot;
	    public EventTrigger OkTrigger;
    }

    /// <summary>
    /// YesNo shows the yes and no buttons, while Ok shows only the ok button.
    /// </summary>
    enum ModalType
    {
		YesNo,
	    Ok
    }

    class ModalMessage
	{
		public int Priority { get; private set; }
		public ModalType Type { get; private set; }
		public string Title { get; private set; }
		public string Description { get; private set; }
		public UnityAction OnBeforeMessage { get; private set; }
		public UnityAction OnYes { get; private set; }
		public UnityAction OnNo { get; private set; }

		public ModalMessage(string p_title, string p_description, UnityAction p_beforeMessage,
			UnityAction p_onYes, UnityAction p_onNo, int p_priority)
		{
			Priority = p_priority;
			Type = ModalType.YesNo;
			Title = p_title;
			Description = p_description;
			OnBeforeMessage = p_beforeMessage;
			OnYes = p_onYes;
			OnNo = p_onNo;
		}

		/// <summary>
		/// Ok messages keep their single click action in OnYes.
		/// </summary>
		public ModalMessage(string p_title, string p_description, UnityAction p_beforeMessage,
			UnityAction p_onClick, int p_priority)
		{
			Priority = p_priority;
			Type = ModalType.Ok;
			Title = p_title;
			Description = p_description;
			OnBeforeMessage = p_beforeMessage;
			OnYes = p_onClick;
			OnNo = null;
		}
	}
	
	#region Private Members
	private static ModalManager m_instance = null;
	[FormerlySerializedAs("m_modal")] [SerializeField] private ModalView m_modalView = null;
	private List<ModalMessage> m_modalMessageList = null;
	/// <summary>
	/// m_activated is set once, after the frame wait in InternalActivateSystemCR, while
	/// m_waitingMessage and m_receivedMessage pair a before-show callback with Acknowledge.
	/// </summary>
	private bool m_activated = false;
	private bool m_receivedMessage = false;
	private bool m_waitingMessage = false;

	/// <summary>
	/// Each showing flag stays true from the start of its forward animation until the reverse
	/// animation has finished, and the hiding flags stop a second hide from restarting it.
	/// </summary>
	private bool m_showingModal = false;
	private bool m_hidingModal = false;
	private bool m_showingBg = false;
	private bool m_hidingBg = false;
    #endregion

    /// <summary>
    /// Adds a modal to the list. And won't have any business logic other than the buttons display.
    /// </summary>
    public static void AddModal(string Title, string Description, UnityAction OnClick, int Priority = NormalPriority,
        UnityAction OnBeforeShowModal = null)
	{
		// With no instance yet, the message is dropped.
		if(m_instance != null)
		{
			var message = new ModalMessage(Title, Description, OnBeforeShowModal, OnClick, Priority);
			m_instance.AddMessageToList(message);
		}
	}

	/// <summary>
	/// Adds a modal to the list.
	/// </summary>
	/// <param name="Title">Title of the modal.</param>
	/// <param name="Description">Description of the modal.</param>
	/// <param name="Priority">Set Modal Priority</param>
	/// <param name="OnYes">Method to perform  <c>OnClicked</c> event on Yes Button.</param>
	/// <param name="OnNo">Method to perform <c>OnClicked</c> event on No Button.</param>
	/// <param name="OnBeforeShowModal"> Function to call right before opening the current popup.</param>
	public static void AddModal(string Title,string Description, UnityAction OnYes, UnityAction OnNo, int Priority = NormalPriority,
		UnityAction OnBeforeShowModal = null)
	{
		if (m_instance != null)
		{
			var message = new ModalMessage(Title, Description, OnBeforeShowModal, OnYes, OnNo, Priority);
			m_instance.AddMessageToList(message);
		}
	}



	public static void Acknowledge()
	{
		if (m_instance != null)
		{
			m_instance.m_receivedMessage = true;
		}
	}

	public static void ActivateSystem()
	{
		if (m_instance != null)
		{
			m_instance.enabled = true;
			m_instance.InternalActivateSystem();
		}
	}

	#region Unity Methods
	void Awake()
	{
		// A second manager removes only its own component and leaves the existing instance in
		// charge.
		if (m_instance != null)
		{
			Destroy(this);
			return;
		}

		m_instance = this;
		m_modalMessageList = new List<ModalMessage>();

		// The background and modal clips sit on separate layers so both can play together, since
		// Play by name stops other clips on the same layer.
		m_modalView.Animation[BG_ANIM].layer = 0;
		m_modalView.Animation[BG_ANIM].weight = 1.0f;
		m_modalView.Animation[MODAL_ANIM].layer = 1;
		m_modalView.Animation[MODAL_ANIM].weight = 1.0f;
	}

	void OnDestroy()
	{
		// Only the registered instance clears the static, so destroying a duplicate keeps the
		// first one reachable.
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	void Update()
	{
		// While a message's hide animation runs, m_showingModal is still true, so the next message
		// waits for it to finish.
		if (m_activated && !m_showingModal && !m_waitingMessage && m_modalMessageList.Count > 0)
		{
			ActivateModal();
			ShowNextMessage();
		}
		else if(!m_showingBg && !m_showingModal && !m_waitingMessage)
		{
			ActivateModal(false);

			// Before activation the component stays enabled, so messages queued early are picked
			// up once m_activated becomes true.
			if (enabled && m_activated)
			{
				enabled = false;
			}
		}
	}
#endregion

#region Method

	void InternalActivateSystem()
	{
		StartCoroutine(InternalActivateSystemCR());
	}

	IEnumerator InternalActivateSystemCR() 
	{
		// Just wait a few frames for the InGamePopUpManager to do its thing, otherwise,
		// we could potentially pop up stuff that we don't want to.
		for (int i = 0; i < 10; i++)
		{
			yield return null;
		}

		m_activated = true;
	}

	void ActivateModal(bool p_activate = true)
	{
		// Returning early keeps the navigation context from being changed or reverted twice for
		// one open or close.
		if(m_modalView.Root.gameObject.activeSelf == p_activate)
		{
			// ignore
			return;
		}

		m_modalView.Root.gameObject.SetActive(p_activate);

		// If we're in race, change UI context.
		if(RRMap.Instance != null)
		{
			if(p_activate)
			{
				UINavContextManager.Instance.ChangeContext(UINavContextId.PopupGeneric);
			}
			else
			{
				UINavContextManager.Instance.RevertContext();
			}
		}
	}

	void AddMessageToList(ModalMessage p_message)
	{
		int l_index = 0;
		// Scans past every entry with an equal or lower priority, so ties keep arrival order:
		// priorities [-10, 1, 2] plus a new 1 become [-10, 1, new 1, 2].
		while(l_index < m_modalMessageList.Count && p_message.Priority >= m_modalMessageList[l_index].Priority)
		{
			++l_index;
		}

		m_modalMessageList.Insert(l_index, p_message);

		// Wakes Update in case it disabled itself after the queue emptied.
		if (!enabled)
		{
			enabled = true;
		}
	}

	void ShowNextMessage()
	{
		// Get next message and remove from queue
		ModalMessage l_message = m_modalMessageList[0];
		m_modalMessageList.RemoveAt(0);

		if(l_message.OnBeforeMessage == null)
		{
			SetupModal(l_message);
			ShowBackground();
			ShowModal();
		}
		else
		{
			// m_waitingMessage blocks Update from starting another message until the coroutine
			// sees Acknowledge.
			m_waitingMessage = true;
			// will wait for this true bool except if we have it in queue.
			m_receivedMessage = false;
			StartCoroutine(SetupAndShowModalAfterMessage(l_message));
		}
	}

	IEnumerator SetupAndShowModalAfterMessage(ModalMessage p_message)
	{
		// The received flag was reset before this call, so an Acknowledge made synchronously
		// inside the callback still counts.
		p_message.OnBeforeMessage();

		while (!m_receivedMessage)
		{
			yield return null;
		}

		m_receivedMessage = false;
		m_waitingMessage = false;
		SetupModal(p_message);
		ShowBackground();
		ShowModal();
	}

	#region Setup Modal
	void SetupText(string p_title, string p_description)
	{
		m_modalView.Title.text = p_title;
		m_modalView.Description.text = p_description;
	}

	void SetupModal(ModalMessage p_message)
	{
		SetupText(p_message.Title, p_message.Description);
		SetupModalTriggers(p_message);
		EnableModalButtons(p_message.Type);
	}

	void SetupModalTriggers(ModalMessage p_message)
	{
		switch(p_message.Type)
		{
			case ModalType.YesNo:
				ClearTriggers(m_modalView.YesTrigger, EventTriggerType.PointerClick);
				ClearTriggers(m_modalView.NoTrigger, EventTriggerType.PointerClick);
				// Each button gets, in order, the message action, the close step and a clear of
				// its own click entries; AddTrigger skips a null action.
				AddTrigger(m_modalView.YesTrigger, p_message.OnYes, CheckCloseModalAndBackground, () => ClearTriggers(m_modalView.YesTrigger, EventTriggerType.PointerClick));
				AddTrigger(m_modalView.NoTrigger, p_message.OnNo, CheckCloseModalAndBackground, () => ClearTriggers(m_modalView.NoTrigger, EventTriggerType.PointerClick));
				break;
			case ModalType.Ok:
				ClearTriggers(m_modalView.OkTrigger, EventTriggerType.PointerClick);
				AddTrigger(m_modalView.OkTrigger, p_message.OnYes, CheckCloseModalAndBackground, () => ClearTriggers(m_modalView.OkTrigger, EventTriggerType.PointerClick));
				break;
		}
	}

	void EnableModalButtons(ModalType p_modalType)
	{
		m_modalView.YesRoot.SetActive(p_modalType == ModalType.YesNo);
		m_modalView.NoRoot.SetActive(p_modalType == ModalType.YesNo);
		m_modalView.OkRoot.SetActive(p_modalType == ModalType.Ok);
	}

	/// <summary>
	/// Only entries whose eventID matches one of the given types are removed, and other event types
	/// on the trigger stay.
	/// </summary>
	void ClearTriggers(EventTrigger p_trigger, params EventTriggerType[] p_types)
	{
		for(int i = 0; i < p_types.Length; ++i)
		{
			p_trigger.triggers.RemoveAll(a => a.eventID == p_types[i]);
		}
	}

	void AddTrigger(EventTrigger p_trigger, params UnityAction[] p_onTrigger)
	{
		if(p_trigger == null)
		{
			return;
		}

		for(int i=0; i<p_onTrigger.Length; ++i)
		{
			if(p_onTrigger[i] != null)
			{
				EventTrigger.Entry l_eventEntry = new EventTrigger.Entry();
				// Every entry added here listens for PointerClick, whatever the caller.
				l_eventEntry.eventID = EventTriggerType.PointerClick;
				l_eventEntry.callback.AddListener(p_onTrigger[i].Encapsulate<BaseEventData>());
				p_trigger.triggers.Add(l_eventEntry);
			}
		}
	}

	void CheckCloseModalAndBackground()
	{
		// The queue is checked at click time: if messages remain, the background stays up for the
		// next one.
		HideModal();

		if(m_modalMessageList.Count <= 0)
		{
			HideBackground();
		}
	}
#endregion // Setup Modal

#region Utils
	UnityAction ClearTriggerNextFrame(EventTrigger p_trigger)
	{
		return () => StartCoroutine(ClearTriggerNextFrameCR(p_trigger));
	}
#endregion // Utils

#region Background Animation
	void ShowBackground()
	{
		// While a hide is still running m_showingBg is true, so a show request at that moment is
		// ignored.
		if(m_showingBg == true)
		{
			return;
		}

		m_showingBg = true;
		m_hidingBg = false;
		m_modalView.Animation[BG_ANIM].speed = 1.0f;
		// Rewind together with speed 1 plays the clip forward from its start.
		m_modalView.Animation.Rewind(BG_ANIM);
		m_modalView.Animation.Play(BG_ANIM);
	}

	void HideBackground()
	{
		if(m_showingBg == false || m_hidingBg == true)
		{
			return;
		}

		m_hidingBg = true;
		// Starting at normalizedTime 1 with speed -1 plays the same clip backwards from its end.
		m_modalView.Animation[BG_ANIM].normalizedTime = 1.0f;
		m_modalView.Animation[BG_ANIM].speed = -1.0f;
		m_modalView.Animation.Play(BG_ANIM);
		
		StartCoroutine(HideBackgroundCR());
	}

	IEnumerator HideBackgroundCR()
	{
		// The flags are cleared only once the reverse clip stops playing.
		while (m_modalView.Animation.IsPlaying(BG_ANIM))
		{
			yield return null;
		}

		m_showingBg = false;
		m_hidingBg = false;
	}
#endregion // Background Animation

#region Modal Animation
	void ShowModal()
	{
		if (m_showingModal == true)
		{
			return;
		}

		m_showingModal = true;
		m_hidingModal = false;

		m_modalView.Animation[MODAL_ANIM].speed = 1.0f;
		m_modalView.Animation.Rewind(MODAL_ANIM);
		m_modalView.Animation.Play(MODAL_ANIM);
		// Each modal shown also plays a UI sound through DoctorAudio.
		Branevia.DoctorAudio.DoctorAudio.Play("sfx_ui_buttonupgrades", false);
	}

	void HideModal()
	{
		if (m_showingModal == false || m_hidingModal == true)
		{
			return;
		}

		m_hidingModal = true;
		m_modalView.Animation[MODAL_ANIM].normalizedTime = 1.0f;
		m_modalView.Animation[MODAL_ANIM].speed = -1.0f;

		m_modalView.Animation.Play(MODAL_ANIM);

		StartCoroutine(HideModalCR());
	}

	IEnumerator HideModalCR()
	{
		while (m_modalView.Animation.IsPlaying(MODAL_ANIM))
		{
			yield return null;
		}

		m_showingModal = false;
		m_hidingModal = false;
	}
#endregion // Modal Animation

#endregion //Method

#region IEnumerator

	IEnumerator ClearTriggerNextFrameCR(EventTrigger p_trigger)
	{
		yield return null;
		ClearTriggers(p_trigger, EventTriggerType.PointerClick);
	}
	
#endregion // IEnumerator
}
