/*
 * Plays a sound for each car by appending the current car id to a fixed group-name prefix.
 */
using UnityEngine;
using Branevia.DoctorAudio;
using Branevia.Logging;

/// <summary>
/// Plays the sting of the current car model.
/// </summary>
public class PlayCurrentCarModelSting : MonoBehaviour {

    [SerializeField]
    private bool m_simulate;

    [SerializeField]
    private string m_simulatedCarId;

    public void PlayCarSting() {
        string carModelName;
        // The simulated id is used only inside the editor. Builds always read StaticData.CarId.
        if (m_simulate && Application.isEditor) {
            carModelName = m_simulatedCarId;
        } else {
            carModelName = StaticData.CarId;
            if (string.IsNullOrEmpty(carModelName)) {
                // Fallback used when no car id has been set.
                carModelName = "cruiser";
            }
        }

        DoctorAudio.Play("sfx_ui_race_totalscoreshine_" + carModelName);
    }
}
