/*
 * Class-based enumeration of car animation kinds. Each static instance receives the next integer
 * from a shared counter when the type initializes, and equality and hashing compare those
 * integers.
 */
using System;
using System.Collections.Generic;

public class ECarAnimation : IEquatable<ECarAnimation>
{
	/// <summary>
	/// These must stay declared before the instances, because static initializers run in textual
	/// order. Otherwise the list would still be null when the first constructor adds to it.
	/// </summary>
	private static int m_sIndex = 0;
	private static List<ECarAnimation> m_sList = new List<ECarAnimation>();

	/// <summary>
	/// Declaration order fixes the values: CollisionBack gets 0, CollisionFront gets 1, and so on
	/// through SpinRight at 11.
	/// </summary>
	public static ECarAnimation CollisionBack = new ECarAnimation();
	public static ECarAnimation CollisionFront = new ECarAnimation();
	public static ECarAnimation CollisionLeft = new ECarAnimation();
	public static ECarAnimation CollisionRight = new ECarAnimation();
	public static ECarAnimation DriftStartLeft = new ECarAnimation();
	public static ECarAnimation DriftStartRight = new ECarAnimation();
	public static ECarAnimation SelectCar = new ECarAnimation();
	public static ECarAnimation ShakeMedium = new ECarAnimation();
	public static ECarAnimation ShakeStrong = new ECarAnimation();
	public static ECarAnimation ShakeWeak = new ECarAnimation();
	public static ECarAnimation SpinLeft = new ECarAnimation();
	public static ECarAnimation SpinRight = new ECarAnimation();

	private int m_value;

	private ECarAnimation()
	{
		this.m_value = m_sIndex++;
		m_sList.Add(this);
	}
	
	public override int GetHashCode()
	{
		return this.m_value.GetHashCode();
	}

	public override bool Equals(object p_other)
	{
		if(p_other == null || !(p_other is ECarAnimation))
		{
			return false;
		}
		else
		{
			return this.Equals((ECarAnimation)p_other);
		}
	}

	public bool Equals(ECarAnimation p_other)
	{
		if (System.Object.ReferenceEquals(this, p_other))
		{
			return true;
		}
		if (System.Object.Equals(this, null) || System.Object.Equals(p_other, null))
		{
			return false;
		}
		return this.m_value == p_other.m_value;
	}

	/// <summary>
	/// Returns a new array in declaration order, so callers cannot alter the registry itself.
	/// </summary>
	public static ECarAnimation[] GetValues()
	{
		return m_sList.ToArray();
	}

	public static bool operator==(ECarAnimation p_one, ECarAnimation p_other)
	{
		return System.Object.Equals(p_one, p_other);
	}

	public static bool operator!=(ECarAnimation p_one, ECarAnimation p_other)
	{
		return !System.Object.Equals(p_one, p_other);
	}
}
