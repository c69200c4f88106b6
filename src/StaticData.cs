/*
 * Static fields holding the chosen race, the car id, and credits and cup values.
 */
using com.branevia.retroracers.model.item.game.race;

public static class StaticData
{
	public static Race Race;
	public static string CarId;
	public static bool IsLoadingCredits;
	public static string CongratulationsCupId = string.Empty;
}
