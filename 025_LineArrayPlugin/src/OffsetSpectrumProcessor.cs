/*
 * Applies per-element level offsets to a cluster layout and divides spectra by a per-index gain
 * from the session. Validate is true only when some offset is above zero. Apply adds one filter
 * patch per offset, taken from the layout element with the same index, so the layout needs at
 * least as many elements as there are offsets.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// Applies level offsets to the elements of a cluster.
    /// </summary>
    internal class OffsetSpectrumProcessor : IValidator2
    {
        private readonly ClusterLayout layout;
        private readonly IDocumentSession session;
        private readonly IList<double> offsets;

        public OffsetSpectrumProcessor(IList<double> offsets, IDocumentSession session, ClusterLayout layout)
        {
            this.session = session;
            this.layout = (ClusterLayout)((IPathSink)layout).Clone();
            this.offsets = offsets;
        }

        public IPathSink Target
        {
            get
            {
                return layout;
            }
        }

        public bool Validate()
        {
            foreach (var offset in offsets)
            {
                if (offset > 0d)
                {
                    return true;
                }
            }

            return false;
        }

        public void Update(IList<SoundPath> spectra)
        {
            for (var i = 0; i < spectra.Count; i++)
            {
                var spectrum = spectra[i];
                // Converts the session's value for index i from decibels to a linear factor. For
                // example, 6 dB gives 10^(6/20) ≈ 1.995, so each value of that spectrum is roughly
                // halved.
                var gain = Math.Pow(10d, session.GetValue(i) / 20d);

                for (var j = 0; j < spectrum.Count; j++)
                {
                    spectrum[j] = spectrum[j] / gain;
                }
            }
        }

        public void Apply(List<FilterPatch> patches)
        {
            for (var i = 0; i < offsets.Count; i++)
            {
                var element = layout.GetElement(i);
                patches.Add(element.CreatePatch(offsets[i]));
            }
        }
    }
}
