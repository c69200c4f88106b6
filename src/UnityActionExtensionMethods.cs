/*
 * Extension methods for UnityAction delegates that invoke them only when they are non-null.
 * Encapsulate turns a parameterless action into a one-argument action that ignores its argument.
 */
using UnityEngine.Events;
public static class UnityActionExtensionMethods
{
	/// <summary>
	/// Returns a new UnityAction&lt;T&gt; that drops its argument and calls SafeCall on p_action,
	/// so a null p_action gives a delegate that does nothing when invoked.
	/// </summary>
	public static UnityAction<T> Encapsulate<T>(this UnityAction p_action)
	{
		return delegate
		{
			UnityActionExtensionMethods.SafeCall(p_action);
		};
	}

	public static void SafeCall(this UnityAction p_action)
	{
		if (p_action != null)
		{
			p_action.Invoke();
		}
	}

	public static void SafeCall<T>(this UnityAction<T> p_action, T p_parameter)
	{
		if (p_action != null)
		{
			p_action.Invoke(p_parameter);
		}
	}

	public static void SafeCall<T, U>(this UnityAction<T, U> p_action, T p_parameter1, U p_parameter2)
	{
		if (p_action != null)
		{
			p_action.Invoke(p_parameter1, p_parameter2);
		}
	}

	public static void SafeCall<T, U, V>(this UnityAction<T, U, V> p_action, T p_parameter1, U p_parameter2, V p_parameter3)
	{
		if (p_action != null)
		{
			p_action.Invoke(p_parameter1, p_parameter2, p_parameter3);
		}
	}
}
