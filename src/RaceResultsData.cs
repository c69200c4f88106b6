/// <summary>
/// Value type holding one race's finishing position, coin and fuel ratios, time and counts.
/// </summary>
public struct RaceResultsData
{
	public int PlayerPosition;
	public float CollectedCoinsRatio;
	public float RemainingFuelRatio;
	public float RaceTime;
	public int RaceTimesPlayed;
	public int UpgradesUsed;
}
