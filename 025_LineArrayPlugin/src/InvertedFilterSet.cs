/*
 * Turns every transfer function into its reciprocal, point by point at the same frequencies,
 * keeping the source order.
 */
namespace LineArrayPlugin {
    using System.Collections.Generic;
    using System.Linq;
    using System.Numerics;

    internal class InvertedFilterSet : IResultSet2 {
        public InvertedFilterSet(IResultSet2 source) {
            Guard.NotNull(source, "inputFilters");
            Results = source.Results.Select(Invert).ToList();
        }

        public IList<PathNode> Results { get; private set; }

        private static PathNode Invert(PathNode source) {
            // The result is built on a new Spectrum from the source frequencies, then each value
            // is replaced.
            PathAttenuation result = new PathAttenuation(new Spectrum(source.FrequenciesInHz));
            for (int i = 0; i < source.Count; i++) {
                result[i] = Invert(source[i]);
            }

            return result;
        }

        private static Complex Invert(Complex source) {
            // For example, 2 gives 0.5 and i gives -i.
            return (Complex.One / source);
        }
    }
}
