/*
 * Counters of the player's progress in one cup: best positions, pro scores, prize cars,
 * upgrades and fuel, filled by PlayerItemUtils.GetPlayerProgress.
 */
public class CupProgress
{
    public int FirstPlaces;
    public int SecondPlaces;
    public int ThirdPlaces;
    public int FourthPlaces;
    public int FifthPlaces;
    public int RaceCount;
    public int ProScores;
    public int ProScoreTotal;
    public int CarsUnlocked;
    public int CarsTotal;
    public int UpgradesUnlocked;
    public int UpgradesTotal;
    public int FuelRemaining;
    public int FuelTotal;

    /// <summary>
    /// Share of the races won in first place, from 0 to 1; 0 when there are no races.
    /// </summary>
    public float CalculateTrophyRatio()
    {
        if (RaceCount == 0)
        {
            return 0f;
        }

        return FirstPlaces / (float)RaceCount;
    }
}
