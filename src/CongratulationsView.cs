/*
 * The congratulations scene: shows the title of the cup whose congratulation the results handed
 * over (StaticData.CongratulationsCupId), marks that congratulation given and plays the current
 * car's sting. The scene's continue button leads on to the map.
 */
using com.branevia.retroracers.model.item.game.cup;
using UnityEngine;
using UnityEngine.UI;

public class CongratulationsView : MonoBehaviour
{
    [SerializeField]
    private Text m_txtCupTitle;
    [SerializeField]
    private PlayCurrentCarModelSting m_sting;

    private void Start()
    {
        Cup v_cup = GameItemContainer.Instance.GetGameItem<Cup>(StaticData.CongratulationsCupId);
        if (v_cup != null)
        {
            m_txtCupTitle.text = TextLocalization.Localize(v_cup.ItemName.Replace("cup_", "cup_title_"));
            UserProfilePersistence.Instance.SetCongratsGiven(v_cup.ItemId);
        }
        m_sting.PlayCarSting();
    }
}
