/*
 * Writes a calculation result's attenuation spectra and level spectra into one block of a memory
 * mapped file, and rebuilds a new CalculationResult from that block on each Read. The constructor
 * records what is needed to decode the block: path count, both frequency sets, their counts and
 * the byte lengths. It then writes both regions. Delays are not written to the file; that list is
 * kept in memory and returned as is.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.IO.MemoryMappedFiles;
    using System.Linq;
    using System.Numerics;
    using PathSegment = LevelSpectrum;
    using Scalar = ComplexNumber;

    /// <summary>
    /// Calculation result whose values are stored in a block of a memory mapped file.
    /// </summary>
    internal class MemoryMappedResult : IAccessor
    {
        private readonly IList<double> attenuations;
        private readonly Spectrum frequencySet;
        private readonly MemoryMappedFile file;
        private readonly long offset;
        private readonly int complexValueCount;
        private readonly int complexByteCount;
        private readonly int pathCount;
        private readonly int frequencyCount;
        private readonly int levelByteCount;
        private readonly Spectrum levelFrequencySet;
        private readonly int levelCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryMappedResult" /> class.
        /// </summary>
        /// <param name="inputResult">The input result.</param>
        /// <param name="file">The file.</param>
        /// <param name="offset">The offset.</param>
        public MemoryMappedResult(CalculationResult inputResult, MemoryMappedFile file, long offset)
        {
            Guard.NotNull(inputResult, nameof(inputResult));
            Guard.NotNull(file, nameof(file));
            // All attenuations must share the first one's frequency set, because a single
            // frequencyCount lays out and decodes every path. Attenuations and Levels must also be
            // non-empty, since First is called on both.
            if (inputResult.Attenuations.Any(path => path.FrequencySet != inputResult.Attenuations.First().FrequencySet))
            {
                throw new System.InvalidOperationException("Not all tranfer function have the same FrequencySet.");
            }

            this.file = file;
            this.offset = offset;
            attenuations = inputResult.Delays;
            frequencySet = inputResult.Attenuations.First().FrequencySet;
            frequencyCount = frequencySet.Count;
            pathCount = inputResult.Attenuations.Count;
            levelFrequencySet = inputResult.Levels.First().Frequencies;
            levelCount = levelFrequencySet.Count;
            var itfaCount = inputResult.Attenuations.Count;
            var tfs = Flatten(inputResult.Attenuations);

            complexValueCount = tfs.Length;
            // Sizes are in bytes at 8 per double. For example, 2 paths with 3 frequencies give 12
            // doubles, or 96 bytes, so levels start 96 bytes into the block.
            complexByteCount = complexValueCount * 8;
            // The block must hold complexByteCount plus levelByteCount bytes, starting at offset.
            WriteValues(tfs, 0);

            var dbs = Flatten(inputResult.Levels);
            itfaCount = dbs.Length;
            levelByteCount = itfaCount * 8;
            WriteValues(dbs, complexByteCount);
        }

        /// <inheritdoc />
        public CalculationResult Read()
        {
            CalculationResult result = new CalculationResult();
            result.Attenuations = ToSoundPaths(ReadValues(0, complexByteCount));
            result.Delays = attenuations;
            result.Levels = ToPathSegments(ReadValues(complexByteCount, levelByteCount));
            return result;
        }

        private void WriteValues(double[] values, int position)
        {
            // Each call maps only the range it needs, at offset plus position, and disposes the
            // view afterwards.
            using (MemoryMappedViewAccessor accessor = file.CreateViewAccessor(offset + position, values.Length * 8))
            {
                accessor.WriteArray(0, values, 0, values.Length);
            }
        }

        private double[] ReadValues(int position, int length)
        {
            // length is in bytes, so length / 8 doubles are read.
            var result = new double[length / 8];
            using (MemoryMappedViewAccessor accessor = file.CreateViewAccessor(offset + position, length))
            {
                accessor.ReadArray(0, result, 0, result.Length);
            }

            return result;
        }

        private double[] Flatten(IList<SoundPath> paths)
        {
            // Values are stored path by path, with the real part and then the imaginary part for
            // each frequency.
            var result = new double[paths.Count * frequencyCount * 2];

            for (var i = 0; i < paths.Count; i++)
            {
                var start = i * frequencyCount * 2;
                // j steps over double slots, so j / 2 is the frequency index.
                for (var j = 0; j < frequencyCount * 2; j += 2)
                {
                    result[start + j] = paths[i][j / 2].Real;
                    result[start + j + 1] = paths[i][j / 2].Imaginary;
                }
            }

            return result;
        }

        private double[] Flatten(IList<PathSegment> segments)
        {
            // Level values are stored segment by segment, levelCount doubles each, with no
            // imaginary part.
            var result = new double[segments.Count * levelCount];

            for (var i = 0; i < segments.Count; i++)
            {
                var start = i * levelCount;
                for (var j = 0; j < levelCount; j++)
                {
                    result[start + j] = segments[i][j].Value;
                }
            }

            return result;
        }

        private IList<SoundPath> ToSoundPaths(double[] values)
        {
            var result = new List<SoundPath>();

            for (var i = 0; i < pathCount; i++)
            {
                var path = new SoundPath(frequencySet);
                // Mirrors the layout written by Flatten, so path i starts at i * frequencyCount *
                // 2.
                var start = i * frequencyCount * 2;
                for (var j = 0; j < frequencyCount; j++)
                {
                    var pair = j * 2;
                    path[j] = new Complex(values[start + pair], values[start + pair + 1]);
                }

                result.Add(path);
            }

            return result;
        }

        private IList<PathSegment> ToPathSegments(double[] values)
        {
            var result = new List<PathSegment>();

            for (var i = 0; i < pathCount; i++)
            {
                // Each segment takes levelCount values starting at i * levelCount and uses the
                // level frequency set recorded at construction.
                var segment = new PathSegment(levelFrequencySet);
                var start = i * levelCount;
                for (var j = 0; j < levelCount; j++)
                {
                    segment[j] = new Scalar(values[start + j]);
                }

                result.Add(segment);
            }

            return result;
        }
    }
}
