/*
 * A pickup on the road: a coin counts towards the race's coins, fuel fills the tank, nitro adds a
 * boost. Taking it hides it; after the finish line nothing is taken.
 */
using UnityEngine;

public class RaceCollectible : MonoBehaviour
{
	public enum ECollectibleType
	{
		Coin,
		Fuel,
		Nitro
	}

	[SerializeField]
	private ECollectibleType m_type;

	public void Collect()
	{
		GameManager game = RRApplication.Instance.Game;
		PlayerCar player = game.PlayerCar;
		if (game.HasGameFinished)
		{
			return;
		}

		switch (m_type)
		{
			case ECollectibleType.Coin:
				game.RegisterCollectedCoin();
				player.OnCoinCollect.SafeCall();
				break;
			case ECollectibleType.Fuel:
				player.GetFuelPickup();
				player.OnFuelCollect.SafeCall();
				break;
			case ECollectibleType.Nitro:
				player.GetNitroPickup();
				player.OnNitroCollect.SafeCall();
				break;
		}

		gameObject.SetActive(false);
	}
}
