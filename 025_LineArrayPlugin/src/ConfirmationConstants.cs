/*
 * Keeps a fixed two-way mapping between Geometry.SelectionStrategy and gteu, read in either
 * direction through slwf. It also has a decoder that caches AcousticModel results under a CRC-64
 * of the input bytes, so decoding identical data again reuses the first result instead of calling
 * the wrapped decoder.
 */
namespace LineArrayPlugin
{
    public static class EnumMapping
    {
        private static readonly exhv<Geometry.SelectionStrategy, gteu> Mapping = new exhv<Geometry.SelectionStrategy, gteu>
        {
            {Geometry.SelectionStrategy.Equal, gteu.Matching},
            {Geometry.SelectionStrategy.FSUnequal, gteu.CrosstalkUnequal},
            {Geometry.SelectionStrategy.RESUnequal, gteu.RoomResonanceUnequal}
        };

        public static gteu ToGteu(this Geometry.SelectionStrategy value)
        {
            return Mapping.slwf(value);
        }

        public static Geometry.SelectionStrategy ToSystemMode(this gteu value)
        {
            return Mapping.slwf(value);
        }
    }

    [ComponentExport]
    class CachingSystemFactory : IBlobDecoder
    {
        readonly IBlobDecoder inner;
        readonly KeyedCache<ulong, AcousticModel> cache;

        public CachingSystemFactory(IBlobDecoder genSystemFactory)
        {
            Guard.NotNull(genSystemFactory, "genSystemFactory");
            inner = genSystemFactory;
            cache = new KeyedCache<ulong, AcousticModel>();
        }

        public AcousticModel Decode(byte[] data)
        {
            // The key depends only on the byte contents, so two different arrays with equal bytes
            // share one cached model. On a miss the inner decoder runs and its result is stored
            // before it is returned.
            ulong key = Crc64Extensions.ComputeCrc64(data);
            OptionalValue<AcousticModel> cached = cache.hqrz(key);
            if (cached.mypj)
                return cached.mypi;
            AcousticModel model = inner.Decode(data);
            cache.hqry(key, model);
            return model;
        }
    }
}
