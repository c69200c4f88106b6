/*
 * The player's best result on a race card: best position with its suffix and best time, dashes
 * for a race never finished, and the qualified mark for a position that opens the next race
 * (top 5; subclasses change the limit).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class BestInformation
{
    public Text Position;
    public Text PositionSuffix;
    public Text Time;
    public GameObject Qualified;

    protected virtual int QualificationPosition
    {
        get { return 5; }
    }

    public void SetBestInformation(int p_bestPosition, double p_bestTime)
    {
        bool v_finished = p_bestPosition > 0;
        Position.text = v_finished ? p_bestPosition.ToString() : "-";
        PositionSuffix.text = v_finished ? HudController.GetOrdinal(p_bestPosition).ToUpper() : string.Empty;
        Time.text = v_finished ? ResultsComponent.FormatTime(p_bestTime) : "--'--''--";
        Qualified.SetActive(v_finished && p_bestPosition <= QualificationPosition);
    }
}
