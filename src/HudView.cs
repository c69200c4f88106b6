/*
 * Drives the race HUD and results labels, and turns HUD button events into HudController calls.
 * Awake must run first: it builds a CallManager on the parent object and collects every
 * PositionSuffixView below it, and Call and UpdateSuffixList depend on both. The setters format
 * race data into Text fields assigned in the inspector, with SetPosition and SetTime doing the
 * shared formatting for the several position and time field sets. The rev, fuel and nitro methods
 * turn values into stepped fill amounts and Animator parameters, and the pause and resume handlers
 * also stop or replay the countdown animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using com.branevia.retroracers.model.item.game.race;
public class HudView : BaseView
{
    /// <summary>
    /// Seventeen LEDs, so SetRevCounter snaps the fill to whole multiples of 1/17
    /// (REV_COUNTER_RATIO, about 0.0588).
    /// </summary>
    public const int REV_COUNTER_NUMBER_OF_LEDS = 17;
    public const float REV_COUNTER_RATIO = 1F / REV_COUNTER_NUMBER_OF_LEDS;
    /// <summary>
    /// Number of fuel segments; SetFuelGauge rounds the fill up to the next tenth.
    /// </summary>
    public const float FUEL_GAUGE_COUNT = 10;
    public const float FUEL_GAUGE_RATIO = 0.0999F;
    /// <summary>
    /// Serializable so the pair of Text references can be assigned in the inspector. As a struct it
    /// is copied when passed, but the copy still points at the same Text objects, so writes through
    /// it reach the UI.
    /// </summary>
    [Serializable]
    public struct PositionFields
    {
        public Text txtPosition;
        public Text txtSuffix;
    }

    /// <summary>
    /// Minutes, seconds and hundredths labels, which SetTime writes together.
    /// </summary>
    [Serializable]
    public struct TimeFields
    {
        public Text txtMinutes;
        public Text txtSeconds;
        public Text txtMillis;
    }

    protected CallManager m_callManager;

    /// <summary>
    /// Every PositionSuffixView under the parent object, filled in Awake.
    /// </summary>
    List<PositionSuffixView> m_positionSuffixList;

    [SerializeField]
    private Animation m_321Animation;
    //GUI
    [SerializeField]
    private PositionFields m_positionFields;
    [SerializeField]
    private PositionFields m_positionInfoFields;
    [SerializeField]
    private Text m_txtSpeed;
    [SerializeField]
    private Text m_txtLap;
    [SerializeField]
    private float m_lapInfoDuration = 2F;
    [SerializeField]
    private float m_positionInfoDuration = 1F;
    [SerializeField]
    private Text m_txtLapInfoCount;
    [SerializeField]
    private Text m_txtLapInfoMessage;
    [SerializeField]
    private TimeFields m_totalTimeFields;
    [SerializeField]
    private TimeFields m_bestLapTimeFields;
    [SerializeField]
    private TimeFields m_lastLapTimeFields;
    [SerializeField]
    private TimeFields m_podiumTimeFields;
    [SerializeField]
    private TimeFields m_podiumAnyTimeFields;
    [SerializeField]
    private PositionFields m_podiumAnyPositionFields;
    [SerializeField]
    private TimeFields m_result1stTimeFields;
    [SerializeField]
    private TimeFields m_result2ndTimeFields;
    [SerializeField]
    private TimeFields m_result3rdTimeFields;
    [SerializeField]
    private TimeFields m_resultAnyTimeFields;
    [SerializeField]
    private PositionFields m_resultPositionFields;
    [SerializeField]
    private Image m_revCounter;
    [SerializeField]
    private Image m_fuelGauge;
    [SerializeField]
    private List<Text> m_nitroCountList;
    [SerializeField]
    private List<Animator> m_nitroAnimatorList;
    /// <summary>
    /// Animator parameter ids are hashed once, so the nitro methods set parameters by int id
    /// instead of by string.
    /// </summary>
    static int s_disabledHash = Animator.StringToHash("Disabled");
    static int s_tutorialHash = Animator.StringToHash("Tutorial");
    static int s_nitroOnHash = Animator.StringToHash("Nitro On");
    static int s_pickupHash = Animator.StringToHash("Pick Up");
    static int s_pressedHash = Animator.StringToHash("Pressed");

    [SerializeField]
    private Text m_txtUnitySpeed;

    /// <summary>
    /// Casts the base controller with 'as'. It is null when the assigned controller is not a
    /// HudController, and the input handlers below would then throw.
    /// </summary>
    protected HudController m_controller
    {
        get
        {
            return base.m_controller as HudController;
        }
    }

    public float LapInfoDuration
    {
        get { return m_lapInfoDuration; }
    }

    public float PositionInfoDuration
    {
        get { return m_positionInfoDuration; }
    }

    void Awake()
    {
        m_callManager = new CallManager(transform.parent.gameObject);
        m_positionSuffixList = new List<PositionSuffixView>();
        // Passing true includes inactive children, so suffix views on hidden panels are collected
        // as well. Each view then resolves its Text reference once.
        transform.parent.gameObject.GetComponentsInChildren(true, m_positionSuffixList);
        for (int i = 0; i < m_positionSuffixList.Count; i++)
        {
            m_positionSuffixList[i].FindTextReference();
        }
    }

    public void Call(string p_callName)
    {
        m_callManager.Call(p_callName);
    }

    /// <summary>
    /// Resolves the ordinal once through HudController.GetOrdinal and pushes the same string to
    /// every suffix view collected in Awake. An empty list makes this a no-op.
    /// </summary>
    public void UpdateSuffixList(int p_position)
    {
        string ordinal = HudController.GetOrdinal(p_position);
        for (int i = 0; i < m_positionSuffixList.Count; i++)
        {
            m_positionSuffixList[i].UpdateText(ordinal);
        }
    }

    public void SetResultsPosition(int p_position, string p_ordinal)
    {
        SetPosition(m_resultPositionFields, p_position, p_ordinal);
    }

    /// <summary>
    /// The main HUD position is always updated. The separate info fields are written only when
    /// p_showInfoText is true.
    /// </summary>
    public void SetHUDPosition(int p_position, string p_ordinal, bool p_showInfoText = false)
    {
        SetPosition(m_positionFields, p_position, p_ordinal);
        if (p_showInfoText)
        {
            SetPosition(m_positionInfoFields, p_position, p_ordinal);
        }
    }

    /// <summary>
    /// Writes the number as plain digits and the ordinal in upper case; p_ordinal must not be null.
    /// </summary>
    public void SetPosition(PositionFields p_fields, int p_position, string p_ordinal)
    {
        p_fields.txtPosition.text = p_position.ToString();
        p_fields.txtSuffix.text = p_ordinal.ToUpper();
    }

    public void SetLapInfoCount(string p_count)
    {
        m_txtLapInfoCount.text = p_count;
    }

    public void SetLapInfoMessage(string p_message)
    {
        m_txtLapInfoMessage.text = p_message;
    }

    /// <summary>
    /// The unit label is looked up by appending "_abbreviation" to p_unity and localizing the
    /// resulting key.
    /// </summary>
    public void SetSpeed(string p_speed, string p_unity)
    {
        m_txtSpeed.text = p_speed.ToString();
        m_txtUnitySpeed.text = TextLocalization.Localize(string.Format("{0}_abbreviation", p_unity));
    }

    /// <summary>
    /// Shows progress as current over total; for example, 2 and 3 give "2/3".
    /// </summary>
    public void SetLaps(int p_current, int p_total)
    {
        m_txtLap.text = string.Format("{0}/{1}", p_current, p_total);
    }

    public void SetCurrentTime(int p_minutes, int p_seconds, int p_millis)
    {
        SetTime(m_totalTimeFields, p_minutes, p_seconds, p_millis);
    }

    public void SetBestLapTime(int p_minutes, int p_seconds, int p_millis)
    {
        SetTime(m_bestLapTimeFields, p_minutes, p_seconds, p_millis);
    }

    /// <summary>
    /// The same time is written to both podium field sets.
    /// </summary>
    public void SetPodiumTime(int p_minutes, int p_seconds, int p_millis)
    {
        SetTime(m_podiumTimeFields, p_minutes, p_seconds, p_millis);
        SetTime(m_podiumAnyTimeFields, p_minutes, p_seconds, p_millis);
    }

    public void SetPodiumPosition(int p_position, string p_ordinal)
    {
        SetPosition(m_podiumAnyPositionFields, p_position, p_ordinal);
    }

    /// <summary>
    /// p_position is zero-based: 0, 1 and 2 fill the first, second and third place rows. Any other
    /// value, including a negative one, fills the shared row.
    /// </summary>
    public void SetResultsTime(int p_minutes, int p_seconds, int p_millis, int p_position)
    {
        switch (p_position)
        {
            case 0:
                SetTime(m_result1stTimeFields, p_minutes, p_seconds, p_millis);
                break;
            case 1:
                SetTime(m_result2ndTimeFields, p_minutes, p_seconds, p_millis);
                break;
            case 2:
                SetTime(m_result3rdTimeFields, p_minutes, p_seconds, p_millis);
                break;
            default:
                SetTime(m_resultAnyTimeFields, p_minutes, p_seconds, p_millis);
                break;
        }
    }

    /// <summary>
    /// After writing the time, fires a named call through the CallManager: the positive call for a
    /// new best lap, the neutral one otherwise.
    /// </summary>
    public void SetLastLapTime(int p_minutes, int p_seconds, int p_millis, bool p_isBest)
    {
        SetTime(m_lastLapTimeFields, p_minutes, p_seconds, p_millis);
        string call = p_isBest ? "_call_lastlap_positive" : "_call_lastlap_neutral";
        Call(call);
    }

    /// <summary>
    /// Pads each part to two digits and appends ' or '' marks. Millis are cut to hundredths by
    /// integer division, so 3 min, 7 s and 987 ms show as 03', 07'' and 98.
    /// </summary>
    public void SetTime(TimeFields p_fields, int p_minutes, int p_seconds, int p_millis)
    {

        p_fields.txtMinutes.text = string.Format("{0:00}'", p_minutes);
        p_fields.txtSeconds.text = string.Format("{0:00}''", p_seconds);
        p_fields.txtMillis.text = string.Format("{0:00}", p_millis / 10);
    }

    /// <summary>
    /// Each Down/Up pair forwards the same press to the controller, with true on press and false on
    /// release.
    /// </summary>
    public void OnAcceleratorDown()
    {
        m_controller.OnAcceleratorPress(true);
    }

    public void OnAcceleratorUp()
    {
        m_controller.OnAcceleratorPress(false);
    }

    public void OnLeftDown()
    {
        m_controller.OnLeftPress(true);
    }

    public void OnLeftUp()
    {
        m_controller.OnLeftPress(false);
    }

    public void OnRightDown()
    {
        m_controller.OnRightPress(true);
    }

    public void OnRightUp()
    {
        m_controller.OnRightPress(false);
    }

    public void OnNitroDown()
    {
        m_controller.OnNitroPress(true);
    }

    public void OnNitroUp()
    {
        m_controller.OnNitroPress(false);
    }

    /// <summary>
    /// The fast countdown is stopped only once the race has started; the controller is told about
    /// the pause either way.
    /// </summary>
    public void OnPauseClick()
    {
        if (RRApplication.Instance.Game.HasGameStarted)
        {
            m_321Animation.Stop("3-2-1_fast");
        }
        m_controller.OnPauseClick();
    }

    /// <summary>
    /// Before the race has started, p_waitTime is ignored and 0 is passed. After the start, the
    /// fast countdown replays and the given wait is forwarded.
    /// </summary>
    public void OnResumeClick(float p_waitTime = 0F)
    {
        if (RRApplication.Instance.Game.HasGameStarted)
        {
            m_321Animation.Play("3-2-1_fast");
            m_controller.OnResumeClick(p_waitTime);
        }
        else
        {
            m_controller.OnResumeClick(0);
        }
    }

    /// <summary>
    /// p_value * 17 is truncated to a count of lit LEDs. So 0.5 gives 8 and a fill of 8/17, about
    /// 0.47, and 1 gives 17 and a full bar. The modulo by 18 leaves 0 to 17 unchanged, but a count
    /// of 18, reached from p_value 18/17 upward, wraps to an empty bar.
    /// </summary>
    internal void SetRevCounter(float p_value)
    {
        //p_value ranges between 0 and 1.
        //because the first led of the counter is always on
        //we can use % and the ratio size to calculate the correct fillamount
        m_revCounter.fillAmount = ((int)(p_value * REV_COUNTER_NUMBER_OF_LEDS) % (REV_COUNTER_NUMBER_OF_LEDS + 1)) / (float)REV_COUNTER_NUMBER_OF_LEDS;
    }

    /// <summary>
    /// Rounds up to the next tenth, so 0.43 becomes 0.5 and any value above zero lights at least
    /// one segment; 0 leaves the gauge empty.
    /// </summary>
    internal void SetFuelGauge(float p_value)
    {
        m_fuelGauge.fillAmount = Mathf.Ceil(p_value * FUEL_GAUGE_COUNT) / FUEL_GAUGE_COUNT;
    }

    /// <summary>
    /// Writes the same count into every assigned label and skips empty slots in the list.
    /// </summary>
    internal void SetNitroCount(int p_count)
    {
        for (int i = 0; i < m_nitroCountList.Count; i++)
        {
            if (m_nitroCountList[i] != null)
            {
                m_nitroCountList[i].text = p_count.ToString();
            }
        }
    }

    public void OnNextResultsClick()
    {
        m_controller.OnNextResultsClick();
    }

    public void OnMapResultsClick()
    {
        m_controller.OnMapResultsClick();
    }

    public void OnRetryClick()
    {
        m_controller.OnRetryClick();
    }

    /// <summary>
    /// Inactive or disabled animators are skipped. Nitro On mirrors p_starting; starting also fires
    /// Pressed, while stopping fires Disabled only when no nitros remain.
    /// </summary>
    public void PlayNitroAnimation(bool p_starting, bool p_hasNitros)
    {
        for (int i = 0; i < m_nitroAnimatorList.Count; i++)
        {
            if (!m_nitroAnimatorList[i].isActiveAndEnabled)
            {
                continue;
            }
            m_nitroAnimatorList[i].SetBool(s_nitroOnHash, p_starting);
            if (p_starting)
            {
                m_nitroAnimatorList[i].SetTrigger(s_pressedHash);
            }
            else if (!p_hasNitros)
            {
                m_nitroAnimatorList[i].SetTrigger(s_disabledHash);
            }
        }
    }

    /// <summary>
    /// Fires Pick Up on every active nitro animator.
    /// </summary>
    public void PickUpNitro()
    {
        for (int i = 0; i < m_nitroAnimatorList.Count; i++)
        {
            if (!m_nitroAnimatorList[i].isActiveAndEnabled)
            {
                continue;
            }
            m_nitroAnimatorList[i].SetTrigger(s_pickupHash);
        }
    }

    /// <summary>
    /// Fires the Tutorial highlight on every active nitro animator.
    /// </summary>
    public void TutorialPlayNitroHighlight()
    {
        for (int i = 0; i < m_nitroAnimatorList.Count; i++)
        {
            if (!m_nitroAnimatorList[i].isActiveAndEnabled)
            {
                continue;
            }
            m_nitroAnimatorList[i].SetTrigger(s_tutorialHash);
        }
    }
}
