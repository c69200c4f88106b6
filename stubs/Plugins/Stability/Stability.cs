/*
 * Stand-in for the Stability.Game and Stability.Level namespaces that IUpgradeInfo and
 * SharePixelCameraActivator import. No known library of that name exists and nothing is used from
 * them, so each namespace holds one empty type only so that the imports resolve.
 */
namespace Stability.Game
{
	internal static class GameNamespace
	{
	}
}

namespace Stability.Level
{
	internal static class LevelNamespace
	{
	}
}
