/*
 * Stand-in for the RacingUtils.Curves namespace that CurvePosition imports. No known library of that
 * name exists and nothing is used from it (the curve types the game names are its own, in the
 * global namespace), so the namespace holds one empty type only so that the import resolves.
 */
namespace RacingUtils.Curves
{
	internal static class CurvesNamespace
	{
	}
}
