namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Numerics;

    /// <summary>
    /// The direct sound of a source at target points. Each of the source's inputs (its Keys, in
    /// the order of the input spectra) gives its response at the points (Insert, the travel from
    /// its boxes included); that response times the input's spectrum, delayed by the input's
    /// delay, is summed over the inputs. Per point the result holds the summed complex pressure on
    /// the calculation frequencies (Attenuations), the arrival time of the earliest input in
    /// seconds (Delays, NaN when no input reaches it) and the pressure magnitudes on the result
    /// frequencies (Levels: the power mean of the calculation frequencies within each result
    /// band). Results are kept in the cache by a key over all inputs, the source's engine state
    /// included; a result from which an input was skipped (a key the source no longer has, as
    /// while it rebuilds its paths) is not kept, so the next call computes it anew.
    /// </summary>
    internal class DirectSoundCalculator : IWorkerFactory
    {
        private readonly IPageStore cache;

        public DirectSoundCalculator(IPageStore cache)
        {
            Guard.NotNull(cache, nameof(cache));
            this.cache = cache;
        }

        public CalculationResult Prepare(IKeyedCollection collection, IList<IDeviceInfo> devices, Spectrum spectrum, IList<SoundPath> paths, IList<double> weights, IPathRef reference, Spectrum offset)
        {
            Guard.NotNull(collection, nameof(collection));
            Guard.NotNull(devices, nameof(devices));
            Guard.NotNull(spectrum, nameof(spectrum));
            Guard.NotNull(paths, nameof(paths));
            Guard.NotNull(offset, nameof(offset));

            long key = ComputeKey(collection, devices, spectrum, paths, weights, reference, offset);
            var cached = cache.Read(key);
            if (cached.HasValue)
            {
                return cached.Value;
            }

            var result = Calculate(collection, devices, spectrum, paths, weights, reference, offset, out bool complete);
            if (complete)
            {
                cache.Write(key, result);
            }
            return result;
        }

        private static CalculationResult Calculate(IKeyedCollection collection, IList<IDeviceInfo> devices, Spectrum spectrum,
            IList<SoundPath> paths, IList<double> weights, IPathRef reference, Spectrum offset, out bool complete)
        {
            complete = true;
            var positions = devices.Select(device => device.Position.Convert()).ToList();
            var sums = devices.Select(device => new SoundPath(spectrum)).ToList();
            var arrivals = Enumerable.Repeat(double.PositiveInfinity, devices.Count).ToArray();
            var keys = collection.Keys.ToList();

            for (int input = 0; input < keys.Count && input < paths.Count; input++)
            {
                PathCandidate candidate = collection.Insert(keys[input], positions, spectrum, reference);
                if (!candidate.IsContained)
                {
                    complete = false;
                    continue;
                }

                double inputDelay = weights != null && input < weights.Count ? weights[input] : 0.0;
                SoundPath signal = paths[input];
                for (int device = 0; device < devices.Count; device++)
                {
                    PathNode response = candidate.Nodes[device];
                    SoundPath sum = sums[device];
                    for (int bin = 0; bin < spectrum.Count; bin++)
                    {
                        Complex delay = Complex.FromPolarCoordinates(1.0, -2.0 * Math.PI * spectrum[bin] * inputDelay);
                        sum[bin] += signal[bin] * response[bin] * delay;
                    }
                    arrivals[device] = Math.Min(arrivals[device], candidate.Weights[device] + inputDelay);
                }
            }

            var result = new CalculationResult();
            for (int device = 0; device < devices.Count; device++)
            {
                result.Attenuations.Add(sums[device]);
                result.Delays.Add(double.IsInfinity(arrivals[device]) ? double.NaN : arrivals[device]);
                result.Levels.Add(ToResultBands(sums[device], spectrum, offset));
            }
            return result;
        }

        /// <summary>
        /// The pressure magnitude on each result frequency: the power mean of the calculation
        /// frequencies within its band (bounded halfway, on a log scale, to its neighbours), or of
        /// the nearest calculation frequency when none falls within it.
        /// </summary>
        private static LevelSpectrum ToResultBands(SoundPath pressure, Spectrum spectrum, Spectrum offset)
        {
            var levels = new LevelSpectrum(offset);
            for (int band = 0; band < offset.Count; band++)
            {
                double centre = offset[band];
                double lower = band > 0 ? Math.Sqrt(offset[band - 1] * centre) : 0.0;
                double upper = band < offset.Count - 1 ? Math.Sqrt(centre * offset[band + 1]) : double.PositiveInfinity;
                double power = 0.0;
                int count = 0;
                int nearest = -1;
                for (int bin = 0; bin < spectrum.Count; bin++)
                {
                    if (spectrum[bin] >= lower && spectrum[bin] < upper)
                    {
                        power += pressure[bin].Magnitude * pressure[bin].Magnitude;
                        count++;
                    }
                    if (nearest < 0 || Math.Abs(Math.Log(spectrum[bin] / centre)) < Math.Abs(Math.Log(spectrum[nearest] / centre)))
                    {
                        nearest = bin;
                    }
                }
                double magnitude = count > 0 ? Math.Sqrt(power / count) : nearest >= 0 ? pressure[nearest].Magnitude : 0.0;
                levels[band] = new ComplexNumber(magnitude);
            }
            return levels;
        }

        /// <summary>
        /// A 64-bit FNV-1a hash over everything the result depends on: the source's engine state
        /// (position, aiming, configuration data, placed boxes), the points, the frequencies, the
        /// input spectra and delays, and the air.
        /// </summary>
        private static long ComputeKey(IKeyedCollection collection, IList<IDeviceInfo> devices, Spectrum spectrum, IList<SoundPath> paths, IList<double> weights, IPathRef reference, Spectrum offset)
        {
            var key = new KeyBuilder();
            var source = collection.Payload as IWorkspaceItem;
            key.Add(System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(collection));
            if (source != null && source.Timer != null)
            {
                PathState state = source.Timer;
                key.Add(state.Position.X).Add(state.Position.Y).Add(state.Position.Z);
                key.Add(state.Orientation.Horizontal.Degrees).Add(state.Orientation.Vertical.Degrees);
                foreach (byte value in state.Data)
                {
                    key.Add(value);
                }
                foreach (ArrayElement element in state.GetObjects<ArrayElement>())
                {
                    key.Add(element.Shape.Name ?? "").Add(element.Offset.X).Add(element.Offset.Y).Add(element.Offset.Z).Add(element.Origin.Elevation.Degrees);
                }
            }
            foreach (IDeviceInfo device in devices)
            {
                key.Add(device.Position.X).Add(device.Position.Y).Add(device.Position.Z);
            }
            foreach (double frequency in spectrum)
            {
                key.Add(frequency);
            }
            foreach (SoundPath path in paths)
            {
                for (int bin = 0; bin < path.Count; bin++)
                {
                    key.Add(path[bin].Real).Add(path[bin].Imaginary);
                }
            }
            if (weights != null)
            {
                foreach (double weight in weights)
                {
                    key.Add(weight);
                }
            }
            if (reference != null)
            {
                key.Add(reference.Temperature).Add(reference.Humidity).Add(reference.Pressure);
            }
            foreach (double frequency in offset)
            {
                key.Add(frequency);
            }
            return key.Value;
        }

        private class KeyBuilder
        {
            private ulong hash = 14695981039346656037UL;

            public long Value => unchecked((long)hash);

            public KeyBuilder Add(double value)
            {
                return Add(BitConverter.DoubleToInt64Bits(value));
            }

            public KeyBuilder Add(string value)
            {
                foreach (char character in value)
                {
                    Add((long)character);
                }
                return this;
            }

            public KeyBuilder Add(long value)
            {
                unchecked
                {
                    for (int shift = 0; shift < 64; shift += 8)
                    {
                        hash ^= (byte)(value >> shift);
                        hash *= 1099511628211UL;
                    }
                }
                return this;
            }
        }
    }
}
