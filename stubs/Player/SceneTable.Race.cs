/*
 * The scene table's race scene (see SceneTable.cs).
 */
using System.Collections.Generic;

public static partial class SceneTable
{
    private static IEnumerable<string> RaceScene()
    {
        yield return "Scene: RRScene";
    }
}
