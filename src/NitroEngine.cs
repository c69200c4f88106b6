/*
 * The nitro boost of a car engine: while the nitro is on it builds extra speed along the nitro
 * curve up to the nitro speed buff in the nitro zero-to-max time; once off, the extra speed bleeds
 * away at the stabilization speed (its braking force). OverrideSpeed(0) cuts the boost at once.
 */
public class NitroEngine : Engine
{
	public NitroEngine(CarEngine p_owner) : base()
	{
		Owner = p_owner;
	}

	public CarEngine Owner { get; private set; }

	public void Nitro(bool p_on)
	{
		IsAccelerating = p_on;
	}
}
