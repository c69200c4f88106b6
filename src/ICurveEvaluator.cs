/*
 * Evaluates a curve at percent offsets for points and tangents, tied to a reference car.
 */
using UnityEngine;

public interface ICurveEvaluator
{
    Vector3 GetPointAtCurvePercentOffset(float p_offset);
	Vector3 GetTangentAtCurvePercentOffset(float p_offset);
    Transform GetTransform();
    float GetCurrentPercent();

    BaseCar ReferenceCar { get; }
    bool IsInitialized { get; }
}
