namespace S4Fs.Adapters
{
    /// <summary>
    /// A value that may be absent: mypi is the value, mypj tells that there is one, mypk that
    /// there is none.
    /// </summary>
    public interface IMaybe<out T>
    {
        T mypi { get; }

        bool mypj { get; }

        bool mypk { get; }
    }

    /// <summary>
    /// The one maybe type, a class so that a result itself may be compared with null: a null value
    /// makes an empty one, mypi of an empty one is the default of T, Value of an empty one throws.
    /// 013's LoadResult and 025's CacheLookup, OptionalValue and Result are this class under their
    /// names.
    /// </summary>
    public class Maybe<T> : IMaybe<T>
    {
        private readonly T value;
        private readonly bool hasValue;

        public Maybe(T value)
        {
            this.value = value;
            hasValue = value != null;
        }

        public T mypi => value;

        public bool mypj => hasValue;

        public bool mypk => !hasValue;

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
                    throw new System.InvalidOperationException("The maybe holds no value.");
                }
                return value;
            }
        }

        public static Maybe<T> ihkt() => new Maybe<T>(default(T));

        public static Maybe<T> ihkt(T value) => new Maybe<T>(value);
    }
}
