using System.Numerics;

namespace LineArrayPlugin
{
    /// <summary>
    /// The transfer function of a system definition's filter: its state is set on a filter bank
    /// (003's, as a FilterCache), whose response is read at the calculation bands (Acoustics'
    /// Standard grid, 24 bands an octave from 7.8125 Hz).
    /// </summary>
    internal class TransferFunctionExtractor
    {
        public ComplexSignal Extract(FilterState filter)
        {
            Guard.NotNull(filter, "filter");
            FilterCache bank = new FilterCache(new ChannelLayoutImpl());
            bank.SetState(filter);
            Spectrum grid = new Spectrum(Acoustics.GetBands(Acoustics.PathKind.Standard).GetFrequencies());
            ComplexSignal response = new ComplexSignal((SampleGrid)grid);
            for (int i = 0; i < response.Length; i++)
            {
                response[i] = bank.GetResponse(grid[i]);
            }
            return response;
        }
    }

    /// <summary>
    /// Turns a response of the signal library (009's ComplexSignal) into the program's filter
    /// response (PathAttenuation, a PathNode) on the same frequencies.
    /// </summary>
    internal class SignalProcConverter
    {
        public PathNode Convert(ComplexSignal signal)
        {
            Guard.NotNull(signal, "signal");
            Complex[] values = new Complex[signal.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = signal[i];
            }
            return new PathAttenuation(new Spectrum(signal.BaseFrequencies), values);
        }
    }
}
