using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// A complex value of a spectrum (a sound pressure): its parts, its magnitude (kypu) and its
    /// phase in radians (rhyc).
    /// </summary>
    public struct ComplexNumber
    {
        public ComplexNumber(double real)
            : this(real, 0.0)
        {
        }

        public ComplexNumber(double real, double imaginary)
        {
            Real = real;
            Imaginary = imaginary;
        }

        public double Real { get; }

        public double Imaginary { get; }

        public double kypu => Math.Sqrt(Real * Real + Imaginary * Imaginary);

        public double rhyc => Math.Atan2(Imaginary, Real);

        /// <summary>
        /// The value as one real number, as a level spectrum is stored: its magnitude, which is
        /// all the level readers take from it.
        /// </summary>
        public double Value => kypu;

        /// <summary>The value itself, as the result export reads a spectrum's values.</summary>
        public ComplexNumber qblh => this;
    }

    /// <summary>
    /// A level in decibels: of one complex value (20·log10 of its magnitude, sqkj), or of one
    /// relative to another (Level, 20·log10 of the magnitudes' ratio). A zero magnitude gives
    /// negative infinity.
    /// </summary>
    public struct ComplexDistance
    {
        public ComplexDistance(ComplexNumber value)
        {
            Level = ToDb(value.kypu);
        }

        public ComplexDistance(ComplexNumber value, ComplexNumber reference)
        {
            Level = ToDb(value.kypu) - ToDb(reference.kypu);
        }

        public double Level { get; }

        public double sqkj => Level;

        private static double ToDb(double magnitude) => 20.0 * Math.Log10(magnitude);
    }

    /// <summary>
    /// A one-to-one map that reads both ways: Get finds the partner of a key of either side.
    /// </summary>
    internal class TwoWayDictionary<TFirst, TSecond>
    {
        private readonly Dictionary<TFirst, TSecond> forward = new Dictionary<TFirst, TSecond>();
        private readonly Dictionary<TSecond, TFirst> backward = new Dictionary<TSecond, TFirst>();

        public void Add(TFirst first, TSecond second)
        {
            forward.Add(first, second);
            backward.Add(second, first);
        }

        public TSecond Get(TFirst first) => forward[first];

        public TFirst Get(TSecond second) => backward[second];
    }
}
