namespace S4.Plugin.Units
{
    public enum UnitSystem
    {
        MKS,
        US
    }

    /// <summary>
    /// One physical quantity in the host's current unit system.
    /// </summary>
    public interface IUnit
    {
        string Symbol { get; }

        double ConvertToSI(double value);

        double ConvertFromSI(double value);

        string ToFormattedUnitString(double value);

        /// <summary>
        /// Null when the text cannot be read as a value of this quantity.
        /// </summary>
        double? TryParseToSI(string text);
    }

    /// <summary>
    /// The host's unit configuration as plugins see it. Changed is raised when the user switches
    /// the unit system.
    /// </summary>
    public interface IUnitSystem
    {
        IUnit CurrentDefaultLength { get; }

        IUnit CurrentDefaultArea { get; }

        IUnit CurrentDefaultVolume { get; }

        IUnit CurrentDefaultMass { get; }

        IUnit CurrentDefaultPressure { get; }

        IUnit CurrentDefaultTemperature { get; }

        IUnit CurrentDefaultSpeed { get; }

        IUnit CurrentDefaultForce { get; }

        UnitSystem CurrentSystem { get; }

        event System.Action Changed;
    }
}
