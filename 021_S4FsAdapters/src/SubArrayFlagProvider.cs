namespace S4Fs.Adapters
{
    using System.ComponentModel.Composition;
    using s4fs;
    using SourceOption = SpeakerBundles.MetadataEntry;

    /// <summary>
    /// Supplies the "enableForSubArrays" option, whose value comes from the system's EnableForSubArrays flag.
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
            // The flag formats as "True" or "False", stored lower-cased; ToLower uses the current
            // culture.
            string value = string.Format("{0}", system.EnableForSubArrays).ToLower();

            return new SourceOption(this.FlagName, value);
        }
    }
}
