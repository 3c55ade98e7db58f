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
    /// default(Maybe&lt;T&gt;) and a null value are both empty.
    /// </summary>
    public struct Maybe<T> : IMaybe<T>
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

        public static Maybe<T> ihkt() => default(Maybe<T>);

        public static Maybe<T> ihkt(T value) => new Maybe<T>(value);
    }
}
