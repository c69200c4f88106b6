using com.branevia.retroracers.model.item.game;
using com.branevia.retroracers.model.item.game.car;
using com.branevia.retroracers.model.item.player;
using com.branevia.retroracers.model.item.player.car;
using System;

/// <summary>
/// Stores the information about the player's car in relation to the CarModel shared by the game state.
/// Any information that may differ between players and even between upgrades should be here.
/// </summary>
[Serializable]
public class PlayerCarModel : PlayerItem
{
	public PlayerCarModel(CarModel p_car)
		: base(p_car)
	{
	}

	/// <summary>
	/// Used for serialization
	/// </summary>
	public PlayerCarModel()
		: base()
	{
	}

	/// <summary>
	/// Updates data with the data from another PlayerCarModel. Used for serialization purposes.
	/// </summary>
	/// <param name="other"></param>
	public override void Update(PlayerItem other)
	{
		PlayerCarModel playerCarModel = other as PlayerCarModel;
		
		if (playerCarModel == null)
		{
			return;
		}

		base.Update(other);
	}
}
