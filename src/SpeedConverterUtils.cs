/*
 * Speed units of the game and conversion between them. The unit names lowercased are
 * localization keys, and the profile stores a unit by its position, so the order is fixed.
 */
public static class SpeedConverterUtils
{
    private const float KILOMETERS_PER_MILE = 1.609344f;

    public enum SpeedUnity
    {
        KilometersPerHour,
        MilesPerHour
    }

    public static float ConvertSpeed(SpeedUnity p_from, SpeedUnity p_to, float p_value)
    {
        if (p_from == p_to)
        {
            return p_value;
        }

        return p_from == SpeedUnity.KilometersPerHour ? p_value / KILOMETERS_PER_MILE : p_value * KILOMETERS_PER_MILE;
    }
}
