namespace S4Fs.Adapters
{
    using System.ComponentModel.Composition;
    using s4fs;

    /// <summary>
    /// Supplies the "enableForSubArrays" option, whose value comes from the system's phhl field.
    /// </summary>
    [Export]
    public class SubArrayFlagProvider : ISubArrayFlagProvider
    {
        private readonly string enableForSubArraysFormatField;

        public SubArrayFlagProvider()
        {
            this.enableForSubArraysFormatField = "enableForSubArrays";
        }

        public string FlagName { get { return this.enableForSubArraysFormatField; } }

        public SourceOption CreateOption(SourceData system)
        {
            // Formatting through "{0}" turns a null field into an empty string instead of
            // throwing, and ToLower uses the current culture.
            string value = string.Format("{0}", system.phhl).ToLower();

            return new SourceOption(this.FlagName, value);
        }
    }
}
