/*
 * The player's progress summed over every cup.
 */
public class TotalProgress : CupProgress
{
    public void AddProgress(CupProgress p_progress)
    {
        FirstPlaces += p_progress.FirstPlaces;
        SecondPlaces += p_progress.SecondPlaces;
        ThirdPlaces += p_progress.ThirdPlaces;
        FourthPlaces += p_progress.FourthPlaces;
        FifthPlaces += p_progress.FifthPlaces;
        RaceCount += p_progress.RaceCount;
        ProScores += p_progress.ProScores;
        ProScoreTotal += p_progress.ProScoreTotal;
        CarsUnlocked += p_progress.CarsUnlocked;
        CarsTotal += p_progress.CarsTotal;
        UpgradesUnlocked += p_progress.UpgradesUnlocked;
        UpgradesTotal += p_progress.UpgradesTotal;
        FuelRemaining += p_progress.FuelRemaining;
        FuelTotal += p_progress.FuelTotal;
    }

    /// <summary>
    /// True when every race is won in first place and every pro score is reached.
    /// </summary>
    public bool HasAllGoldenAndProScores()
    {
        return FirstPlaces == RaceCount && ProScores == ProScoreTotal;
    }
}
