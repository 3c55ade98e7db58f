namespace BRASATRA.ObjectModel.Interfaces
{
    using S4Fs.Adapters;

    /// <summary>
    /// The result of a load that may have found nothing, as a class so that results can be
    /// compared with null: the same maybe contract as 021's Maybe&lt;T&gt; (mypi the value, mypj
    /// there is one, mypk there is none).
    /// </summary>
    public class LoadResult<T> : IMaybe<T>
    {
        private readonly T value;

        internal LoadResult(bool hasValue, T value)
        {
            this.mypj = hasValue;
            this.value = value;
        }

        public bool mypj { get; }

        public bool mypk => !this.mypj;

        /// <summary>
        /// The loaded value; reading it from an empty result throws.
        /// </summary>
        public T mypi
        {
            get
            {
                if (!this.mypj)
                    throw new System.InvalidOperationException("The load result holds no value.");
                return this.value;
            }
        }
    }

    /// <summary>
    /// Makes load results: ihkt() an empty one, ihkt(value) one holding the value.
    /// </summary>
    public static class LoadResultFactory<T>
    {
        public static LoadResult<T> ihkt()
        {
            return new LoadResult<T>(false, default(T));
        }

        public static LoadResult<T> ihkt(T value)
        {
            return new LoadResult<T>(true, value);
        }
    }
}
