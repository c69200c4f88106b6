/// <summary>
/// Car upgrade categories; None is value 0, the default.
/// </summary>
public enum UpgradeType
{
	None,
	MaxSpeed,
	CarAcceleration,
	Steering,
	NitroMaxSpeed,
	MaxSpeedWithNitro,
	NitroAcceleration,
	NitroDuration,
	NitroUses,
	MaxFuel
}
