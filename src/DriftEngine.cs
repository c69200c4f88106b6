/*
 * The friction of drifting: while the owner drifts and accelerates it builds, along the drift
 * friction data's curve, a speed loss up to the data's debuff; it is released when the drift ends.
 * Its CurrentSpeed is that loss as a negative amount, added to the engine's other speed terms.
 */
public class DriftEngine : TractionEngine
{
	public DriftEngine(CarEngine p_owner) : base(p_owner)
	{
	}

	public new float CurrentSpeed
	{
		get { return -base.CurrentSpeed; }
	}

	public override void UpdateEngine()
	{
		IsAccelerating = Owner.IsDrifting;
		base.UpdateEngine();
	}
}
