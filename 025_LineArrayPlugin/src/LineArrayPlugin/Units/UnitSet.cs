/*
 * Converts values between the program's base units and display units. A value goes to the screen
 * through FromBase, which each unit class defines, and is then divided by Factor. Input runs the
 * other way: it is multiplied by Factor and then passed to ToBase. ScaledUnit covers units that
 * are a fixed multiple of the base, the temperature units add an offset, and SpeedOfSoundUnit
 * combines a length unit with a time unit. UnitSet maps quantity names to unit definitions.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public enum UnitScaleKind
    {
        /// <summary>
        /// The unit as it is, without a prefix.
        /// </summary>
        Default,
    }

    /// <summary>
    /// A display unit: ToDisplay turns a value in the program's base unit (SI: m, m², m³, kg, Pa,
    /// °C, N, s) into this unit divided by Factor (e.g. Pa with Factor 100 shows hPa), rounded to
    /// Decimals by Format.
    /// </summary>
    public abstract class UnitDefinition
    {
        protected UnitDefinition()
        {
            ScaleKind = UnitScaleKind.Default;
            // Factor must stay non-zero, since ToDisplay divides by it; 1 leaves FromBase's result
            // unscaled.
            Factor = 1d;
        }

        public UnitScaleKind ScaleKind { get; set; }

        public int Decimals { get; set; }

        public double Factor { get; set; }

        public abstract string Symbol { get; }

        public double ToDisplay(double value)
        {
            return FromBase(value) / Factor;
        }

        public double FromDisplay(double value)
        {
            return ToBase(value * Factor);
        }

        public string Format(double value)
        {
            // The F format uses the current culture; with Decimals 2, LengthUnit turns 1.5 into
            // "1.50 m", or "1,50 m" where a comma is the decimal separator.
            return ToDisplay(value).ToString("F" + Decimals, CultureInfo.CurrentCulture) + " " + Symbol;
        }

        protected abstract double FromBase(double value);

        protected abstract double ToBase(double value);
    }

    /// <summary>
    /// A unit that is the base unit times a fixed scale.
    /// </summary>
    public abstract class ScaledUnit : UnitDefinition
    {
        /// <summary>
        /// perBase is how many of this unit make one base unit: for ft it is 1/0.3048 ≈ 3.2808, so
        /// FromBase(1) gives 3.2808 and ToBase divides back.
        /// </summary>
        private readonly double perBase;
        private readonly string symbol;

        protected ScaledUnit(string symbol, double perBase)
        {
            this.symbol = symbol;
            this.perBase = perBase;
        }

        public override string Symbol => symbol;

        protected override double FromBase(double value)
        {
            return value * perBase;
        }

        protected override double ToBase(double value)
        {
            return value / perBase;
        }
    }

    public class LengthUnit : ScaledUnit
    {
        public LengthUnit() : base("m", 1d) { }
    }

    public class UsLengthUnit : ScaledUnit
    {
        public UsLengthUnit() : base("ft", 1d / 0.3048) { }
    }

    public class AreaUnit : ScaledUnit
    {
        public AreaUnit() : base("m²", 1d) { }
    }

    public class UsAreaUnit : ScaledUnit
    {
        /// <summary>
        /// Area scale is the length scale squared: 1 m² ≈ 10.7639 ft².
        /// </summary>
        public UsAreaUnit() : base("ft²", 1d / (0.3048 * 0.3048)) { }
    }

    public class VolumeUnit : ScaledUnit
    {
        public VolumeUnit() : base("m³", 1d) { }
    }

    public class UsVolumeUnit : ScaledUnit
    {
        /// <summary>
        /// Volume scale is the length scale cubed: 1 m³ ≈ 35.3147 ft³.
        /// </summary>
        public UsVolumeUnit() : base("ft³", 1d / (0.3048 * 0.3048 * 0.3048)) { }
    }

    public class MassUnit : ScaledUnit
    {
        public MassUnit() : base("kg", 1d) { }
    }

    public class UsMassUnit : ScaledUnit
    {
        /// <summary>
        /// 1 kg ≈ 2.2046 lb.
        /// </summary>
        public UsMassUnit() : base("lb", 1d / 0.45359237) { }
    }

    /// <summary>
    /// Pressure in Pa (hPa with Factor 100).
    /// </summary>
    public class PressureUnit : ScaledUnit
    {
        public PressureUnit() : base("Pa", 1d) { }

        /// <summary>
        /// The comparison is exact: 101325 Pa with Factor 100 and Decimals 2 formats as "1013.25
        /// hPa". Any Factor other than 100 or 1000 keeps the symbol Pa.
        /// </summary>
        public override string Symbol => Factor == 100d ? "hPa" : Factor == 1000d ? "kPa" : "Pa";
    }

    public class AngleUnit : ScaledUnit
    {
        public AngleUnit() : base("°", 1d) { }
    }

    public class TimeUnit : ScaledUnit
    {
        public TimeUnit() : base("s", 1d) { }
    }

    public class ForceUnit : ScaledUnit
    {
        public ForceUnit() : base("N", 1d) { }
    }

    public class UsForceUnit : ScaledUnit
    {
        /// <summary>
        /// 1 N ≈ 0.2248 lbf.
        /// </summary>
        public UsForceUnit() : base("lbf", 1d / 4.4482216152605) { }
    }

    public class TemperatureUnit : UnitDefinition
    {
        public override string Symbol => "°C";

        protected override double FromBase(double value)
        {
            return value;
        }

        protected override double ToBase(double value)
        {
            return value;
        }
    }

    public class UsTemperatureUnit : UnitDefinition
    {
        public override string Symbol => "°F";

        protected override double FromBase(double value)
        {
            // The offset means this unit isn't a plain scale: 20 °C gives 20·9/5+32 = 68 °F, and
            // ToBase(68) gives (68−32)·5/9 = 20.
            return value * 9d / 5d + 32d;
        }

        protected override double ToBase(double value)
        {
            return (value - 32d) * 5d / 9d;
        }
    }

    /// <summary>
    /// A unit taken as an operand of a compound unit.
    /// </summary>
    public class UnitOperand<TUnit>
        where TUnit : UnitDefinition, new()
    {
        /// <summary>
        /// The new() constraint lets the operand build its unit with no arguments.
        /// </summary>
        public UnitOperand()
        {
            Unit = new TUnit();
        }

        public TUnit Unit { get; private set; }
    }

    /// <summary>
    /// A speed: the length unit per the time unit (m/s, ft/s).
    /// </summary>
    public class SpeedOfSoundUnit<TLength, TTime> : UnitDefinition
        where TLength : new()
        where TTime : new()
    {
        private readonly UnitDefinition length;
        private readonly UnitDefinition time;

        public SpeedOfSoundUnit()
        {
            length = Operand(new TLength());
            time = Operand(new TTime());
        }

        public override string Symbol => length.Symbol + "/" + time.Symbol;

        protected override double FromBase(double value)
        {
            // Converts the length part, then divides by how many display time units make one
            // second. With ft and s, 10 m/s becomes 32.808 / 1 = 32.808 ft/s. This unit's own
            // Factor is applied afterwards in ToDisplay.
            return length.ToDisplay(value) / time.ToDisplay(1d);
        }

        protected override double ToBase(double value)
        {
            // Reverses FromBase: 32.808 ft/s gives 10 / 1 = 10 m/s.
            return length.FromDisplay(value) / time.FromDisplay(1d);
        }

        private static UnitDefinition Operand(object operand)
        {
            // Anything else must expose a public property named Unit that holds a UnitDefinition,
            // read by reflection; UnitOperand<T> does.
            var unit = operand as UnitDefinition;
            if (unit != null)
            {
                return unit;
            }
            var property = operand.GetType().GetProperty("Unit");
            return (UnitDefinition)property.GetValue(operand, null);
        }
    }

    /// <summary>
    /// A named set of display units ("MKS", "US"), one a quantity ("Length", "AirPressure", ...).
    /// </summary>
    public class UnitSet
    {
        /// <summary>
        /// Quantity names use the default string comparer, so lookups are case-sensitive.
        /// </summary>
        private readonly Dictionary<string, UnitDefinition> units = new Dictionary<string, UnitDefinition>();

        public UnitSet(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IEnumerable<string> Quantities => units.Keys;

        /// <summary>
        /// A missing quantity throws KeyNotFoundException; TryGetUnit is the lookup that doesn't
        /// throw.
        /// </summary>
        public UnitDefinition this[string quantity] => units[quantity];

        public void Add(string quantity, UnitDefinition unit)
        {
            Guard.NotNull(unit, "unit");
            // Dictionary.Add throws ArgumentException for a quantity already present, so each
            // quantity holds one unit.
            units.Add(quantity, unit);
        }

        public bool TryGetUnit(string quantity, out UnitDefinition unit)
        {
            return units.TryGetValue(quantity, out unit);
        }
    }
}
