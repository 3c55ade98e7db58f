/*
 * Fulfils the processor contract as a no-op: Validate always returns false, Apply adds no patches
 * and Update leaves the spectra untouched. Target exposes the result of cloning the source at
 * construction.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// Processor which leaves spectra and filters unchanged.
    /// </summary>
    internal class PassThroughSpectrumProcessor : IValidator2
    {
        private readonly IPathSink target;

        public IPathSink Target
        {
            get
            {
                return target;
            }
        }

        public PassThroughSpectrumProcessor(ISourceInput source)
        {
            target = ((IPathSink)source).Clone();
        }

        public bool Validate()
        {
            return false;
        }

        public void Apply(List<FilterPatch> patches)
        {
        }

        public void Update(IList<SoundPath> spectra)
        {
        }
    }
}
