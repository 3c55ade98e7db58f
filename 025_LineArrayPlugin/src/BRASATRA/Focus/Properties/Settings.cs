namespace BRASATRA.Focus.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>Stores the settings (the same as Save).</summary>
        public void Invoke()
        {
            Save();
        }
    }
}
