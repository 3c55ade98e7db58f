namespace LineArrayPlugin
{
    using S4Fs.Adapters;

    /// <summary>
    /// A value that may be absent (the maybe type of 021, IMaybe: mypi/mypj/mypk), as a class so a
    /// lookup itself may be null. A null value makes an empty lookup.
    /// </summary>
    public class CacheLookup<T> : IMaybe<T>
    {
        private readonly T value;
        private readonly bool hasValue;

        public CacheLookup(T value)
        {
            this.value = value;
            hasValue = value != null;
        }

        public bool HasValue => hasValue;

        public bool IsEmpty => !hasValue;

        public bool IsHit => hasValue;

        public bool Exists => hasValue;

        public T Value
        {
            get
            {
                if (!hasValue)
                {
                    throw new System.InvalidOperationException("The lookup holds no value.");
                }
                return value;
            }
        }

        /// <summary>
        /// The value, or the default of T when there is none (it does not throw, unlike Value).
        /// </summary>
        public T mypi => value;

        public bool mypj => hasValue;

        public bool mypk => !hasValue;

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
    /// The same maybe type under the name most of the program uses; ihkt() is an empty one,
    /// ihkt(value) one holding the value.
    /// </summary>
    public class OptionalValue<T> : CacheLookup<T>
    {
        public OptionalValue(T value)
            : base(value)
        {
        }

        public static OptionalValue<T> ihkt()
        {
            return new OptionalValue<T>(default(T));
        }

        public static OptionalValue<T> ihkt(T value)
        {
            return new OptionalValue<T>(value);
        }

        public static implicit operator OptionalValue<T>(T value)
        {
            return new OptionalValue<T>(value);
        }
    }

    /// <summary>
    /// The same maybe type as the result of a look-up that may find nothing (a registry value).
    /// </summary>
    public class Result<T> : CacheLookup<T>
    {
        public Result(T value)
            : base(value)
        {
        }
    }
}
