namespace LineArrayPlugin
{
    /// <summary>
    /// The display unit system (metric or imperial) as the zone, receiver and report code call
    /// it: 001's UnitConverter (one shared switch, metres/kilograms/°C in the model) under 025's
    /// names. Lengths, weights and temperatures go to the display with the To... members and
    /// come back with the From... members.
    /// </summary>
    internal sealed class DisplayUnits : UnitConverter
    {
        private DisplayUnits()
        {
        }

        public static bool IsMetric
        {
            get { return UseMetric; }
            set { UseMetric = value; }
        }

        /// <summary>
        /// Raised with the new UseMetric value when the unit system changes.
        /// </summary>
        public static event UnitSystemChangedHandler UnitsChanged
        {
            add { UnitSystemChanged += value; }
            remove { UnitSystemChanged -= value; }
        }

        public static event SelectionChangedHandler Changed
        {
            add { UnitSystemChanged += new UnitSystemChangedHandler(value); }
            remove { UnitSystemChanged -= new UnitSystemChangedHandler(value); }
        }

        public static event UnitSystemChangedHandler adwv
        {
            add { UnitSystemChanged += value; }
            remove { UnitSystemChanged -= value; }
        }

        public static string LengthUnit => DistanceUnitLabel;

        public static string LengthUnitSymbol => DistanceUnitLabel;

        public static string UnitSymbol => DistanceUnitLabel;

        public static string UnitName => DistanceUnitLabel;

        public static string WeightUnit => WeightUnitLabel;

        public static string TemperatureUnit => TemperatureUnitLabel;

        public static double ToDisplayLength(double metres) => ConvertDistanceToDisplay(metres);

        public static float ToDisplayLength(float metres) => (float)ConvertDistanceToDisplay(metres);

        public static double FromDisplayLength(double value) => ConvertDistanceFromDisplay(value);

        public static double ToLength(double metres) => ConvertDistanceToDisplay(metres);

        public static double ToDisplay(double metres) => ConvertDistanceToDisplay(metres);

        public static double ToAxis(double metres) => ConvertDistanceToDisplay(metres);

        public static double ToModel(double value) => ConvertDistanceFromDisplay(value);

        public static double ToWeight(double kilograms) => ConvertWeightToDisplay(kilograms);

        public static double ToDisplayTemperature(double celsius) => ConvertCelsiusToDisplay(celsius);

        public static double FromDisplayTemperature(double value) => ConvertFahrenheitFromDisplay(value);
    }
}
