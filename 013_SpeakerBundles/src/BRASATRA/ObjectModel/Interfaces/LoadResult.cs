namespace BRASATRA.ObjectModel.Interfaces
{
    using S4Fs.Adapters;

    /// <summary>
    /// 021's Maybe as the result of a load that may have found nothing.
    /// </summary>
    public class LoadResult<T> : Maybe<T>
    {
        internal LoadResult(T value)
            : base(value)
        {
        }
    }

    /// <summary>
    /// Makes load results: ihkt() an empty one, ihkt(value) one holding the value.
    /// </summary>
    public static class LoadResultFactory<T>
    {
        public static LoadResult<T> ihkt()
        {
            return new LoadResult<T>(default(T));
        }

        public static LoadResult<T> ihkt(T value)
        {
            return new LoadResult<T>(value);
        }
    }
}
