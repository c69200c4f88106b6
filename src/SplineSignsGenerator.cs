/*
 * Configures how signs are placed along curved spline sections. CurveSignHandling picks the layout
 * mode, and SplineSignsSettings bundles the turn threshold, radius, anticipation distances, group
 * length, sign count, offset, prefabs and seed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum CurveSignHandling
{
	/// <summary>
	/// Generates 1 single sign that is placed at the middle of a given curve
	/// </summary>
	Single,
	/// <summary>
	/// Generates N signs that are placed along a curve (front and back sides are randomized)
	/// </summary>
	TurnRandom,
	/// <summary>
	/// Generates N signs that are placed along a curve, this will follow the InnerSpline's Right or Left direction
	/// </summary>
	TurnSequence,
	/// <summary>
	/// Generates N signs that are place along a curve, this will alternate Front and Back
	/// </summary>
	Alternate
}

/// <summary>
/// Serializable lets Unity show and save these settings as an inspector field.
/// </summary>
[Serializable]
public struct SplineSignsSettings
{
	public float TurnAngleThreshold;
	public float Radius;
	public float TurnStartAnticipation;
	public float TurnEndAnticipation;
	public float SignGroupLength;
	public int SignAmount;
	public float SignOffset;
	public CurveSignHandling SignHandling;
	public List<GameObject> SignPrefabs;
	public int Seed;
}
