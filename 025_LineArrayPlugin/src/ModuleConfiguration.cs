using System;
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
        /// The current set's display unit of the quantity (false for an unknown quantity).
        /// </summary>
        protected abstract bool TryGetUnit(string quantity, out UnitDefinition unit);

        public string GetSymbol(string quantity)
        {
            UnitDefinition unit;
            return TryGetUnit(quantity, out unit) ? unit.Symbol : string.Empty;
        }

        public double GetFactor(string quantity, double defaultValue)
        {
            // Display units per SI unit.
            UnitDefinition unit;
            return TryGetUnit(quantity, out unit) ? unit.ToDisplay(1) - unit.ToDisplay(0) : defaultValue;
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
            UnitDefinition unit;
            return TryGetUnit(quantity, out unit) ? unit.ToDisplay(value) : value;
        }

        public double ToSI(string quantity, double value)
        {
            UnitDefinition unit;
            return TryGetUnit(quantity, out unit) ? unit.FromDisplay(value) : value;
        }

        public string Format(string quantity, double value)
        {
            UnitDefinition unit;
            return TryGetUnit(quantity, out unit) ? unit.Format(value) : value.ToString("0.##", CultureInfo.CurrentCulture);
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
    /// The unit set last given to SetUnitSystem (by UnitSystemSelector); MKS, without units, until then.
    /// </summary>
    internal class DefaultModuleConfiguration : ModuleConfiguration
    {
        private UnitSet current;

        public override string CurrentSystemName
        {
            get { return current == null ? UnitSystemSelector.MksSystemName : current.Name; }
        }

        public override void SetUnitSystem(UnitSet unitSystem)
        {
            if (unitSystem == current)
            {
                return;
            }
            current = unitSystem;
            OnUnitSystemChanged();
        }

        protected override bool TryGetUnit(string quantity, out UnitDefinition unit)
        {
            unit = null;
            return current != null && current.TryGetUnit(quantity, out unit);
        }
    }

    /// <summary>
    /// A host module handed to a plugin (the unit system); disposed with the item it serves.
    /// </summary>
    internal interface IModule : IDisposable
    {
    }
}
