using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// A spectrum as values on a frequency axis (qmqp, Frequencies): one complex value a frequency,
    /// whose magnitude (kypu) the level calculations read. Made empty on an axis, as a copy, or
    /// from a SoundPath. The mapping names it PathSegment.
    /// </summary>
    public class LevelSpectrum
    {
        private readonly ComplexNumber[] values;

        public LevelSpectrum(Spectrum frequencies)
        {
            Guard.NotNull(frequencies, "frequencies");
            qmqp = frequencies;
            values = new ComplexNumber[frequencies.Count];
        }

        /// <summary>A copy of <paramref name="other"/> (axis and values).</summary>
        public LevelSpectrum(LevelSpectrum other)
            : this(other.qmqp)
        {
            other.values.CopyTo(values, 0);
        }

        /// <summary>The frequency axis, in Hz.</summary>
        public Spectrum qmqp { get; }

        public Spectrum Frequencies => qmqp;

        /// <summary>The values, one a frequency; an entry can be replaced, the count is fixed.</summary>
        public IList<ComplexNumber> Values
        {
            get { return values; }
        }

        public ComplexNumber this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        public static explicit operator LevelSpectrum(SoundPath path)
        {
            LevelSpectrum spectrum = new LevelSpectrum(path.osqc);
            for (int index = 0; index < spectrum.values.Length; index++)
            {
                spectrum.values[index] = new ComplexNumber(path[index].Real, path[index].Imaginary);
            }
            return spectrum;
        }
    }
}
