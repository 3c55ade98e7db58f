/*
 * Immutable value holding the four descriptor strings exactly as passed; DescriptorFactory fills
 * them from a SourceData, with the revision already formatted to two decimals. No argument is
 * checked, so nulls pass through.
 */
namespace S4Fs.Adapters
{
    public class ProcessorDescriptor : IProcessorDescriptor
    {
        private readonly string key;
        private readonly string displayValue;
        private readonly string category;
        private readonly string source;

        public ProcessorDescriptor(string key, string displayValue, string category, string source)
        {
            this.key = key;
            this.displayValue = displayValue;
            this.category = category;
            this.source = source;
        }

        public string Key { get { return this.key; } }

        public string DisplayValue { get { return this.displayValue; } }

        public string Category { get { return this.category; } }

        public string Source { get { return this.source; } }
    }
}
