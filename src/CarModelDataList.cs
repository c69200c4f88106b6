/*
 * Stores the car models and collision offsets as an asset, and picks a model at random, by exact
 * name with a random fallback, or by prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class CarModelDataList : ScriptableObject {
    [Space(10)]
    public List<CarModel> CarModels;
    public List<string> IgnoredCarModelIds;
    [Space(10)]
    public float CarLengthOffsetForBackCollision = 0.25f;
    public float CarWidthOffsetForLateralCollision = 0.5f;

    public CarModel GetRandomModel() {
        // Reseeds Unity's global generator from the clock's ticks, cast to int, before every pick.
        UnityEngine.Random.seed = (int) DateTime.Now.Ticks;
        // Integer Range excludes its upper bound, so every index is valid; an empty list throws.
        return CarModels[UnityEngine.Random.Range(0, CarModels.Count)];
    }

    public CarModel GetNamedModel(string p_name) {
        for (int i = 0; i < CarModels.Count; i++)
            if (CarModels[i].Name.Equals(p_name))
                return CarModels[i];

        return GetRandomModel();
    }

    /// <summary>
    /// Returns null for a null prefab or when no model matches.
    /// </summary>
    public CarModel GetModelForPrefab(GameObject p_prefab) {
        if (p_prefab == null) return null;
        for (int i = 0; i < CarModels.Count; i++)
            if (p_prefab.Equals(CarModels[i].ModelPrefab))
                return CarModels[i];

        return null;
    }
}
