public class UnitConverter
{
    public const float FeetPerMeter = 3.28084f;
    public const float PoundsPerKilogram = 2.2046225f;
    /// <summary>
    /// Shared by every caller in the process; metric is the default.
    /// </summary>
    private static bool useMetric = true;

    /// <summary>
    /// Gets or sets whether or not to use imperial or metric. true = metric.
    /// </summary>
    public static bool UseMetric
    {
        get { return useMetric; }

        set
        {
            // Setting the same value again raises no UnitSystemChanged.
            if (useMetric == value)
            {
                return;
            }

            useMetric = value;
            UnitSystemChanged?.Invoke(useMetric);
        }
    }

    public static string DistanceUnitLabel
    {
        get
        {
            if (!UseMetric)
            {
                return "ft";
            }

            return "m";
        }
    }

    public static string TemperatureUnitLabel
    {
        get
        {
            if (!UseMetric)
            {
                return "°F";
            }

            return "°C";
        }
    }

    public static string WeightUnitLabel
    {
        get
        {
            if (!UseMetric)
            {
                return "lbs";
            }

            return "kg";
        }
    }

    /// <summary>
    /// Raised when the unit system changes
    /// </summary>
    public static event UnitSystemChangedHandler UnitSystemChanged;

    /// <summary>
    ///     Takes kg and returns mass in appropriate currently selected unit
    /// </summary>
    public static double ConvertWeightToDisplay(double value)
    {
        // For example, 10 kg shows as 22.046 lbs.
        return UseMetric ? value : value * PoundsPerKilogram;
    }

    /// <summary>
    ///     Takes kg and returns mass in appropriate currently selected unit
    /// </summary>
    public static float ConvertWeightToDisplay(float value)
    {
        return UseMetric ? value : value * PoundsPerKilogram;
    }

    /// <summary>
    ///     Takes a length in the currently selected unit and returns metres
    /// </summary>
    public static double ConvertDistanceFromDisplay(double value)
    {
        // For example, 32.8084 ft returns 10 m.
        return UseMetric ? value : value / FeetPerMeter;
    }

    /// <summary>
    ///     Takes a length in the currently selected unit and returns metres
    /// </summary>
    public static float ConvertDistanceFromDisplay(float value)
    {
        return UseMetric ? value : value / FeetPerMeter;
    }

    // The names the line-array program's validation messages use: a distance or a height (both
    // lengths) in display units, and the label of that unit.
    public static double ToDisplayDistance(double value) => ConvertDistanceToDisplay(value);

    public static double ToDisplayHeight(double value) => ConvertDistanceToDisplay(value);

    public static string DistanceUnit => DistanceUnitLabel;

    public static string HeightUnit => DistanceUnitLabel;

    /// <summary>
    ///     Takes metres and returns length in appropriate currently selected unit
    /// </summary>
    public static double ConvertDistanceToDisplay(double value)
    {
        // For example, 10 m shows as 32.8084 ft.
        return UseMetric ? value : value * FeetPerMeter;
    }

    /// <summary>
    ///     Takes °C and returns temperature in appropriate currently selected unit
    /// </summary>
    public static double ConvertCelsiusToDisplay(double value)
    {
        // 9 / 5d forces floating-point division, whereas integer 9 / 5 would give 1. For example,
        // 100 °C shows as 212 °F.
        return UseMetric ? value : (9 / 5d * value) + 32;
    }

    /// <summary>
    ///     Takes temperature in the currently selected unit and returns °C
    /// </summary>
    public static double ConvertFahrenheitFromDisplay(double value)
    {
        // For example, 212 °F returns 100 °C. 5 / 9d keeps the division in floating point.
        return UseMetric ? value : (value - 32) * (5 / 9d);
    }
}
