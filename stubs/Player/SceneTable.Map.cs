/*
 * The scene table's map scene (see SceneTable.cs).
 */
using System.Collections.Generic;

public static partial class SceneTable
{
    private static IEnumerable<string> MapScene()
    {
        yield return "Scene: RRScene";
        yield return "Map: RRMap";
    }
}
