/*
 * Marks a field that takes a car model prefab, naming the car model list asset the editor picks
 * the prefab from.
 */
using UnityEngine;

public class CarModelAttribute : PropertyAttribute
{
    public readonly string AssetPath;

    public CarModelAttribute(string p_assetPath)
    {
        AssetPath = p_assetPath;
    }
}
