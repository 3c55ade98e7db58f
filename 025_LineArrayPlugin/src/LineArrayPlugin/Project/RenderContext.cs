namespace LineArrayPlugin
{
    using System;
    using System.Linq;
    using System.Numerics;

    /// <summary>
    /// The excitation the calculation feeds the sources with (the project's input signal).
    /// </summary>
    internal class LayoutBitmap
    {
        public enum LayoutKind
        {
            /// <summary>Equal energy in every fractional-octave band.</summary>
            PinkNoise = 0,

            /// <summary>Equal energy per hertz: +3 dB an octave in fractional-octave bands.</summary>
            WhiteNoise = 1,
        }

        public LayoutBitmap(LayoutKind kind)
        {
            Kind = kind;
        }

        public LayoutKind Kind { get; private set; }

        /// <summary>
        /// The signal's band spectrum on a frequency grid, 0 dB at 1 kHz.
        /// </summary>
        public SoundPath CreateSignal(Spectrum frequencies)
        {
            var signal = new SoundPath(frequencies);
            for (int i = 0; i < frequencies.Count; i++)
            {
                double magnitude = Kind == LayoutKind.WhiteNoise ? Math.Sqrt(frequencies[i] / 1000.0) : 1.0;
                signal[i] = new Complex(magnitude, 0.0);
            }
            return signal;
        }
    }

    /// <summary>
    /// What a project's calculation runs with (IPlacement): the air (Frame), the calculation bands
    /// (Start, on the grid StartOffset) and the result bands (End, on EndOffset), and the input
    /// signal on the calculation grid (Curve = Spectrum; Frequencies is that grid).
    /// </summary>
    internal class RenderContext : IPlacement
    {
        public RenderContext(AtmosphereModel atmosphere, BandSet bands, BandSet resultBands, LayoutBitmap signal)
        {
            Guard.NotNull(atmosphere, "atmosphere");
            Guard.NotNull(bands, "bands");
            Guard.NotNull(resultBands, "resultBands");
            Guard.NotNull(signal, "signal");
            Atmosphere = atmosphere;
            Start = bands;
            End = resultBands;
            StartOffset = new FrequencyGrid(bands.GetFrequencies());
            EndOffset = new FrequencyGrid(resultBands.GetFrequencies());
            Curve = signal.CreateSignal(StartOffset);
        }

        public AtmosphereModel Atmosphere { get; private set; }

        public IPathRef Frame => Atmosphere;

        public IOptions Start { get; private set; }

        public Spectrum StartOffset { get; private set; }

        public IOptions End { get; private set; }

        public Spectrum EndOffset { get; private set; }

        public SoundPath Curve { get; private set; }

        public Spectrum Frequencies => StartOffset;

        public SoundPath Spectrum => Curve;
    }

    /// <summary>
    /// Builds the project's workspace (its sound sources) for a render context.
    /// </summary>
    internal interface ILayoutFactory
    {
        IWorkspace Create(IPlacement placement, IVector first, IVector second, ChainConfig config, IObjectCollection objects, IArchiveCodec codec);
    }
}
