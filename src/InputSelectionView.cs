/*
 * Lets the player pick a control scheme from a row of toggles, one per input type, and stores the
 * choice in the user profile. Awake builds one listener per toggle and keeps it in a map, so the
 * exact same delegate can be added on enable and removed on disable. On enable, after one frame,
 * the stored input type is shown in the UI: the scroll view moves to that option, its toggle is
 * switched on and made the navigation target, and only then are the listeners attached. A toggle
 * the player switches on saves its type, while picking the type already stored clicks the back
 * button instead.
 */
using System.Collections;
using System.Collections.Generic;
using Branevia.HorizonChase.UINavigation.UIAction;
using Branevia.HorizonChase.UINavigation.Context;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InputSelectionView : MonoBehaviour
{
    #region Serializable

    [SerializeField] ScrollRect m_scrollRect;
    [SerializeField] ToggleGroup m_toggleGroup;

    [SerializeField] Toggle m_controllerInputToggle;
    [SerializeField] GameObject m_controllerOnHeader;
    [SerializeField] GameObject m_controllerOffHeader;

    [SerializeField] Toggle m_classic1InputToggle;
    [SerializeField] Toggle m_classic2InputToggle;

    [SerializeField] Toggle m_autoAccel1InputToggle;
    [SerializeField] Toggle m_autoAccel2InputToggle;
    [SerializeField] Toggle m_autoAccel3InputToggle;

    [SerializeField] Toggle m_tilt1InputToggle;
    [SerializeField] Toggle m_tilt2InputToggle;

    [Space(10f)]
    [SerializeField] UnityEngine.EventSystems.EventTrigger m_backButtonTrigger;

    #endregion // Serializable

    #region Member variables

    /// <summary>
    /// Holds the delegates added in SubscribeAll, keyed by toggle, so UnsubscribeAll can remove the
    /// same instances.
    /// </summary>
    Dictionary<Toggle, UnityAction<bool>>   m_valueChangedMap;

    #endregion

    #region Public methods.

    private void Awake()
    {
        m_valueChangedMap = new Dictionary<Toggle, UnityAction<bool>>();
        m_valueChangedMap[m_classic1InputToggle]            = ValueChangedUnityActionFactory(EInputType.Classic1);
        m_valueChangedMap[m_classic2InputToggle]            = ValueChangedUnityActionFactory(EInputType.Classic2);
        m_valueChangedMap[m_autoAccel1InputToggle]          = ValueChangedUnityActionFactory(EInputType.AutoAccelerate1);
        m_valueChangedMap[m_autoAccel2InputToggle]          = ValueChangedUnityActionFactory(EInputType.AutoAccelerate2);
        m_valueChangedMap[m_autoAccel3InputToggle]          = ValueChangedUnityActionFactory(EInputType.AutoAccelerate3);
        m_valueChangedMap[m_tilt1InputToggle]               = ValueChangedUnityActionFactory(EInputType.Tilt1);
        m_valueChangedMap[m_tilt2InputToggle]               = ValueChangedUnityActionFactory(EInputType.Tilt2);
        m_valueChangedMap[m_controllerInputToggle]          = ValueChangedUnityActionFactory(EInputType.Controller);
    }

    void OnEnable()
    {
        StartCoroutine(OnEnableCR());
    }

    private IEnumerator OnEnableCR()
    {
        /// Wait a frame for control to become active
        yield return null;
        
        // Selecting the toggle before SubscribeAll keeps this initial isOn change from reaching
        // SaveInputType, which for the already stored type would click the back trigger.
        ToggleChosenInput();
        SubscribeAll();
    }

    private void OnDisable()
    {
        UnsubscribeAll();
    }

    /// <summary>
    /// Makes the controller toggle interactable or not and shows whichever of the two headers
    /// matches.
    /// </summary>
    public void EnableControllerToggle(bool p_enable)
    {
        m_controllerInputToggle.interactable = p_enable;
        m_controllerOnHeader.SetActive(p_enable);
        m_controllerOffHeader.SetActive(!p_enable);
    }

    /// <summary>
    /// Must be called after all the values have been set and item is active.
    /// </summary>
    public void ToggleChosenInput()
    {
        // ignore if not active
        if (!gameObject.activeInHierarchy)
        {
            // Called from OnEnableCR and GamepadModalView; while inactive it does nothing, and the
            // next OnEnableCR applies the stored type.
            return;
        }

        EInputType l_inputType = UserProfilePersistence.Instance.UserProfile.InputType;
        // Each non-controller option sits 550 units further left, so an input type with enum value
        // 2 scrolls the content to x = -1100, while Controller always resets it to x = 0.
        Vector2 l_newPos = l_inputType == EInputType.Controller ? Vector2.zero : new Vector2((int)l_inputType * -550f, 0f);
        m_scrollRect.content.anchoredPosition = l_newPos;

        Toggle l_chosenInputToggle = null;
        switch(l_inputType)
        {
            case EInputType.Classic1:
                l_chosenInputToggle = m_classic1InputToggle;
                break;
            case EInputType.Classic2:
                l_chosenInputToggle = m_classic2InputToggle;
                break;
            case EInputType.AutoAccelerate1:
                l_chosenInputToggle = m_autoAccel1InputToggle;
                break;
            case EInputType.AutoAccelerate2:
                l_chosenInputToggle = m_autoAccel2InputToggle;
                break;
            case EInputType.AutoAccelerate3:
                l_chosenInputToggle = m_autoAccel3InputToggle;
                break;
            case EInputType.Tilt1:
                l_chosenInputToggle = m_tilt1InputToggle;
                break;
            case EInputType.Tilt2:
                l_chosenInputToggle = m_tilt2InputToggle;
                break;
            case EInputType.Controller:
                l_chosenInputToggle = m_controllerInputToggle;
                break;
            // An unmatched type leaves no toggle chosen and skips the selection step.
            default:
                break;
        }

        if (l_chosenInputToggle != null)
        {
            // If listeners are attached and the value changes, this also calls SaveInputType
            // through the toggle's listener.
            l_chosenInputToggle.isOn = true;
            // NotifyToggleOn makes the group switch every other toggle in it off.
            m_toggleGroup.NotifyToggleOn(l_chosenInputToggle);

            // Set the active control for this input context, since it was probably active earlier.
            UINavContext l_context = GetComponent<UINavContext>();
            if (l_context != null)
            {
                l_context.SetActiveControl(l_chosenInputToggle.GetComponent<UINavControl>());
            }
        }
    }

    #endregion Public methods

    #region Private methods

    private UnityAction<bool> ValueChangedUnityActionFactory(EInputType p_type)
    {
        // A toggle switched off fires its listener with false, which is ignored, so only the newly
        // chosen toggle saves.
        return (bool isOn) => { if (isOn) { SaveInputType(p_type); } };
    }

    public void SaveInputType(EInputType p_type)
    {
        /// No effect.
        if (UserProfilePersistence.Instance.GetInputType() == p_type)
        {
            // Choosing the stored type again acts as a back press: the trigger gets a click with
            // no event data and nothing is saved.
            if (m_backButtonTrigger != null)
            {
                m_backButtonTrigger.OnPointerClick(null);
            }
            return;
        }

        UserProfilePersistence.Instance.SetInputType(p_type);
        
        // Without an RRApplication instance only the profile is updated.
        if (RRApplication.Instance != null)
        {
            RRApplication.Instance.Input.EnableInputType(p_type);
            RRApplication.Instance.UI.HUD.UpdateNitroState();
        }
    }

    /// <summary>
    /// Runs once per enable, after the one-frame wait; OnDisable removes the same delegates.
    /// </summary>
    private void SubscribeAll()
    {
        m_classic1InputToggle.onValueChanged.AddListener            (m_valueChangedMap[m_classic1InputToggle]);
        m_classic2InputToggle.onValueChanged.AddListener            (m_valueChangedMap[m_classic2InputToggle]);

        m_autoAccel1InputToggle.onValueChanged.AddListener          (m_valueChangedMap[m_autoAccel1InputToggle]);
        m_autoAccel2InputToggle.onValueChanged.AddListener          (m_valueChangedMap[m_autoAccel2InputToggle]);
        m_autoAccel3InputToggle.onValueChanged.AddListener          (m_valueChangedMap[m_autoAccel3InputToggle]);

        m_tilt1InputToggle.onValueChanged.AddListener(m_valueChangedMap[m_tilt1InputToggle]);
        m_tilt2InputToggle.onValueChanged.AddListener(m_valueChangedMap[m_tilt2InputToggle]);

        m_controllerInputToggle.onValueChanged.AddListener          (m_valueChangedMap[m_controllerInputToggle]);
    }

    private void UnsubscribeAll()
    {
        // RemoveListener matches by delegate, which is why the stored map entries are passed
        // rather than new lambdas.
        m_classic1InputToggle.onValueChanged.RemoveListener         (m_valueChangedMap[m_classic1InputToggle]);
        m_classic2InputToggle.onValueChanged.RemoveListener         (m_valueChangedMap[m_classic2InputToggle]);

        m_autoAccel1InputToggle.onValueChanged.RemoveListener       (m_valueChangedMap[m_autoAccel1InputToggle]);
        m_autoAccel2InputToggle.onValueChanged.RemoveListener       (m_valueChangedMap[m_autoAccel2InputToggle]);
        m_autoAccel3InputToggle.onValueChanged.RemoveListener       (m_valueChangedMap[m_autoAccel3InputToggle]);

        m_tilt1InputToggle.onValueChanged.RemoveListener(m_valueChangedMap[m_tilt1InputToggle]);
        m_tilt2InputToggle.onValueChanged.RemoveListener(m_valueChangedMap[m_tilt2InputToggle]);

        m_controllerInputToggle.onValueChanged.RemoveListener       (m_valueChangedMap[m_controllerInputToggle]);
    }

    #endregion // Private methods
}
