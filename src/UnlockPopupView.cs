/*
 * The full-game unlock popup that F2PManager.ShowUnlockPopup opens when a city outside the free
 * game is clicked: its buy button asks the map's F2PManager to buy the full game.
 */
using UnityEngine;

public class UnlockPopupView : MonoBehaviour
{
    public void OnBuyClick()
    {
        RRMap.Instance.F2PManager.BuyGame();
    }
}
