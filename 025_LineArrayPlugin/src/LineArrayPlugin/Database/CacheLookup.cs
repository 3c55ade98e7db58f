namespace LineArrayPlugin
{
    using S4Fs.Adapters;

    /// <summary>
    /// 021's Maybe under the name of a look-up that may miss.
    /// </summary>
    public class CacheLookup<T> : Maybe<T>
    {
        public CacheLookup(T value)
            : base(value)
        {
        }

        public static CacheLookup<T> Hit(T value)
        {
            return new CacheLookup<T>(value);
        }

        public static CacheLookup<T> Miss()
        {
            return new CacheLookup<T>(default(T));
        }

        public static implicit operator CacheLookup<T>(T value)
        {
            return new CacheLookup<T>(value);
        }
    }

    /// <summary>
    /// The same maybe under the name most of the program uses; ihkt() is an empty one, ihkt(value)
    /// one holding the value.
    /// </summary>
    public class OptionalValue<T> : CacheLookup<T>
    {
        public OptionalValue(T value)
            : base(value)
        {
        }

        public static new OptionalValue<T> ihkt()
        {
            return new OptionalValue<T>(default(T));
        }

        public static new OptionalValue<T> ihkt(T value)
        {
            return new OptionalValue<T>(value);
        }

        public static implicit operator OptionalValue<T>(T value)
        {
            return new OptionalValue<T>(value);
        }
    }

    /// <summary>
    /// The same maybe as the result of a look-up that may find nothing (a registry value).
    /// </summary>
    public class Result<T> : CacheLookup<T>
    {
        public Result(T value)
            : base(value)
        {
        }
    }
}
