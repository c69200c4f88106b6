/*
 * The scene table's scenes after a race: credits, game over, congratulations, easter egg (see SceneTable.cs).
 */
using System.Collections.Generic;

public static partial class SceneTable
{
    private static IEnumerable<string> CreditsScene()
    {
        yield return "Credits: CreditsControllerSkip";
    }

    private static IEnumerable<string> GameOverScene()
    {
        yield return "Scene: RRScene";
    }

    private static IEnumerable<string> CongratulationsScene()
    {
        yield return "Scene: RRScene";
    }

    private static IEnumerable<string> EasterEggScene()
    {
        yield return "Scene: RRScene";
    }
}
