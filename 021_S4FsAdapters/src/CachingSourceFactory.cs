/*
 * Memoizes the load results of an inner source factory, keyed by the id the hasher computes for
 * each request, so requests with equal ids share one result.
 */
namespace S4Fs.Adapters
{
    using System.Collections.Generic;
    using s4fs;
    using SourceKeyBuilder = SpeakerBundles.IBundleHasher;
    using SourceRequest = SpeakerBundles.IFileBundle;

    [CachingFactory]
    public class CachingSourceFactory : ISourceFactory
    {
        private readonly ISourceFactory innerFactory;
        private readonly SourceKeyBuilder keyBuilder;
        private readonly Dictionary<string, ILoadResult> cache = new Dictionary<string, ILoadResult>();

        public CachingSourceFactory(ISourceFactory innerFactory, SourceKeyBuilder keyBuilder)
        {
            this.innerFactory = innerFactory;
            this.keyBuilder = keyBuilder;
        }

        public ILoadResult Create(SourceRequest request)
        {
            string key = this.keyBuilder.ComputeId(request);

            // Any result, failed statuses included, is stored on the first request for a key and
            // returned unchanged afterwards; entries are never removed.
            if (!this.cache.ContainsKey(key))
            {
                this.cache.Add(key, this.innerFactory.Create(request));
            }

            return this.cache[key];
        }
    }
}
