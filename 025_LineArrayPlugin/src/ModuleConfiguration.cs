using System;
using System.Collections.Generic;
using System.Globalization;

namespace LineArrayPlugin
{
    /// <summary>
    /// The host's unit-system manager: converts values of a named quantity ("Length", "VenueArea",
    /// "Temperature", ...) between SI and the current display units, and formats and parses them.
    /// </summary>
    internal abstract class ModuleConfiguration
    {
        /// <summary>
        /// "MKS" or "US".
        /// </summary>
        public abstract string CurrentSystemName { get; }

        public event Action UnitSystemChanged;

        public event Action ValueModified;

        public event Action rgeg;

        public event Action UnitsChanged;

        public event Action Changed;

        /// <summary>
        /// Makes the given unit set (MKS or US, built by UnitSystemSelector) the current one.
        /// </summary>
        public abstract void SetUnitSystem(UnitSet unitSystem);

        /// <summary>
        /// Display units per SI unit of the quantity (1 for an unknown quantity).
        /// </summary>
        protected abstract bool TryGetFactor(string quantity, out double factor);

        /// <summary>
        /// Display value of 0 SI (nonzero only for temperatures).
        /// </summary>
        protected virtual double GetOffset(string quantity)
        {
            return 0;
        }

        public abstract string GetSymbol(string quantity);

        public double GetFactor(string quantity, double defaultValue)
        {
            double factor;
            return TryGetFactor(quantity, out factor) ? factor : defaultValue;
        }

        public double GetValueOrDefault(string quantity, double defaultValue)
        {
            return GetFactor(quantity, defaultValue);
        }

        public double vunt(string quantity, double defaultValue)
        {
            return GetFactor(quantity, defaultValue);
        }

        public string GetUnit(string quantity)
        {
            return GetSymbol(quantity);
        }

        public string GetUnitName(string quantity)
        {
            return GetSymbol(quantity);
        }

        /// <summary>
        /// The SI value in the current display unit.
        /// </summary>
        public double Convert(string quantity, double value)
        {
            return FromSI(quantity, value);
        }

        public double FromSI(string quantity, double value)
        {
            return value * GetFactor(quantity, 1) + GetOffset(quantity);
        }

        public double ToSI(string quantity, double value)
        {
            return (value - GetOffset(quantity)) / GetFactor(quantity, 1);
        }

        public string Format(string quantity, double value)
        {
            return FromSI(quantity, value).ToString("0.##", CultureInfo.CurrentCulture) + " " + GetSymbol(quantity);
        }

        /// <summary>
        /// Reads a display value, with or without the unit symbol, and returns it in SI. Throws
        /// FormatException for text that is no number.
        /// </summary>
        public double Parse(string text, string quantity)
        {
            string number = text.Trim();
            string symbol = GetSymbol(quantity);
            if (symbol.Length > 0 && number.EndsWith(symbol, StringComparison.Ordinal))
            {
                number = number.Substring(0, number.Length - symbol.Length).Trim();
            }
            return ToSI(quantity, double.Parse(number, NumberStyles.Float, CultureInfo.CurrentCulture));
        }

        protected void OnUnitSystemChanged()
        {
            EventHelper.Raise(UnitSystemChanged);
            EventHelper.Raise(ValueModified);
            EventHelper.Raise(rgeg);
            EventHelper.Raise(UnitsChanged);
            EventHelper.Raise(Changed);
        }
    }

    /// <summary>
    /// Metric (MKS) or US units: the set last given to SetUnitSystem, MKS until then.
    /// </summary>
    internal class DefaultModuleConfiguration : ModuleConfiguration
    {
        private bool metric = true;

        private static readonly Dictionary<string, Tuple<double, string, string>> usUnits = new Dictionary<string, Tuple<double, string, string>>
        {
            // quantity: (US units per SI unit, metric symbol, US symbol)
            { "Length", Tuple.Create(3.280839895, "m", "ft") },
            { "VenueArea", Tuple.Create(10.763910417, "m²", "ft²") },
            { "VenueVolume", Tuple.Create(35.314666721, "m³", "ft³") },
            { "SystemMass", Tuple.Create(2.2046226218, "kg", "lb") },
            { "AirPressure", Tuple.Create(0.000295299830714, "Pa", "inHg") },
            { "Temperature", Tuple.Create(1.8, "°C", "°F") },
            { "SpeedOfSound", Tuple.Create(3.280839895, "m/s", "ft/s") },
            { "Force", Tuple.Create(0.2248089431, "N", "lbf") },
        };

        public override string CurrentSystemName
        {
            get { return metric ? "MKS" : "US"; }
        }

        public override void SetUnitSystem(UnitSet unitSystem)
        {
            bool useMetric = unitSystem.Name != "US";
            if (useMetric == metric)
            {
                return;
            }
            metric = useMetric;
            OnUnitSystemChanged();
        }

        public override string GetSymbol(string quantity)
        {
            Tuple<double, string, string> unit;
            if (!usUnits.TryGetValue(quantity, out unit))
            {
                return string.Empty;
            }
            return metric ? unit.Item2 : unit.Item3;
        }

        protected override bool TryGetFactor(string quantity, out double factor)
        {
            Tuple<double, string, string> unit;
            if (!usUnits.TryGetValue(quantity, out unit))
            {
                factor = 1;
                return false;
            }
            factor = metric ? 1 : unit.Item1;
            return true;
        }

        protected override double GetOffset(string quantity)
        {
            // Temperatures are kept in °C; 0 °C is 32 °F.
            return quantity == "Temperature" && !metric ? 32 : 0;
        }
    }

    /// <summary>
    /// A host module handed to a plugin (the unit system); disposed with the item it serves.
    /// </summary>
    internal interface IModule : IDisposable
    {
    }
}
