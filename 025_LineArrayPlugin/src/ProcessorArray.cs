/*
 * Keeps a resizable collection of processors of one type, exposed as a level that grows with
 * factory-made defaults or is trimmed from the end.
 */
namespace LineArrayPlugin
{
    public class ProcessorArray<T> : IBindable<T>,
        ILevelled
        where T : class,
            IDataObjectSource
    {
        private readonly IFactory3<T> defaultProcessorFactory;
        private MappingPointCollection<T> source;

        public ProcessorArray(IArrayFactory arrayFactory, IFactory3<T> defaultProcessorFactory)
        {
            Guard.NotNull(arrayFactory, "arrayFactory");
            Guard.NotNull(defaultProcessorFactory, "defaultProcessorFactory");
            this.defaultProcessorFactory = defaultProcessorFactory;
            Source = arrayFactory.Create<T>();
        }

        /// <summary>
        /// Reads Source on each call, so a collection replaced through the setter is seen here.
        /// </summary>
        public IDataObjectSource Level
        {
            get
            {
                return Source;
            }
        }

        public void SetLevel(int count)
        {
            // Grows by appending defaults up to count: with Count 3, count 5 adds two items, while
            // count 1 skips the loop and removes the last two (3 − 1). Equal counts change
            // nothing.
            for (int index = Source.Count; index < count; index++)
            {
                Source.Add(defaultProcessorFactory.Create());
            }

            if (count < Source.Count)
            {
                Source.RemoveLast(Source.Count - count);
            }
        }

        public MappingPointCollection<T> Source
        {
            get
            {
                return source;
            }

            set
            {
                source = value;
            }
        }
    }
}
