/*
 * Stand-in for the HOTween tweening library (namespace Holoville.HOTween). The game imports the
 * namespace (RRApplication) and calls nothing from it, so only the namespace is given, with the
 * library's main class as its one type.
 */
namespace Holoville.HOTween
{
	public static class HOTween
	{
	}
}
