/// <summary>
/// Shared enums for time of day, weather, input schemes, scenes, menus and track prop placement; of
/// these, only TutorialSteps is a bit-flag set.
/// </summary>
public enum ETimeOfDay
{
    Day,
    Sunset,
    Night
}
public enum EWeather
{
    None,
    Rain,
    Snow,
    Cloudy
}
public enum EInputType
{
    Classic1,
    Classic2,
    AutoAccelerate1,
    AutoAccelerate2,
    AutoAccelerate3,
    Tilt1,
    Tilt2,
    Controller
}
public enum MotorType
{
    MuscleCar,
    SportsCar,
    SedanCar,
    PerformanceCar,
    SuperCar
}
public enum EnumFlagAttributeOption
{
	Horizontal,
	Vertical,
	BestFit
}
public enum CityButtonStates
{
	ThreeRaces, 
	TwoRaces,
	Bonus
}
/// <summary>
/// Members are distinct powers of two, so steps combine with bitwise OR. For example,
/// FinishedTutorialRace | FirstGoldCity is 5. To test for one step, mask the value rather than
/// compare for equality.
/// </summary>
[System.Flags]
public enum TutorialSteps
{
	None = 0,
	FinishedTutorialRace = 1,
	FirstClickedCity = 2,
	FirstGoldCity = 4,
	FirstBonusCity = 8,
	ProScoreTutorial = 16
}
public enum ConfirmationType
{
	None,
	Retry,
	Quit
}
public enum BackgroundTextureType
{
	Day,
	Night,
	Alpha,
	DaySmall,
	NightSmall,
	AlphaSmall
}
public enum PropDistance
{
	Percentage,
	Target
}
public enum PropDistribution
{
	Uniform,
	NonUniform
}
public enum PropPosition
{
	Both,
	Left,
	Right,
	Center,
	RandomLane
}
public enum PropScatter
{
	None,
	FadeFromCenter,
	FadeFromBeginning,
	FadeFromEnd
}
