namespace BRASATRA.ObjectModel.Interfaces
{
    /// <summary>
    /// The result of a load that may have found nothing: mypj tells whether it holds a value.
    /// </summary>
    public class LoadResult<T>
    {
        private readonly T value;

        internal LoadResult(bool hasValue, T value)
        {
            this.mypj = hasValue;
            this.value = value;
        }

        public bool mypj { get; }

        /// <summary>
        /// The loaded value; reading it from an empty result throws.
        /// </summary>
        public T Value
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
