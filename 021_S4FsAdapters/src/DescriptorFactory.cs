namespace S4Fs.Adapters
{
    using System.ComponentModel.Composition;
    using System.Globalization;
    using s4fs;

    /// <summary>
    /// The descriptor maps phhk to Key, the formatted Revision to DisplayValue, phhl to Category
    /// and nrtw to Source.
    /// </summary>
    [Export]
    public class DescriptorFactory : IDescriptorFactory
    {
        public IProcessorDescriptor CreateDescriptor(SourceData system)
        {
            // For a numeric value, F2 gives two decimals, e.g. 1.5 → "1.50". The invariant culture
            // keeps the separator a dot on every machine.
            var revision = string.Format(CultureInfo.InvariantCulture, "{0:F2}", system.Revision);

            return new ProcessorDescriptor(
                system.phhk, 
                revision, 
                system.phhl, 
                system.nrtw);
        }
    }
}
