/*
 * Holds an enabled flag together with an audience zone. Both are set once in the constructor, and
 * the private setters keep callers from changing them.
 */
namespace LineArrayPlugin
{
#pragma warning disable SA1600
    internal class FlagWithState
    {
        private bool enabledValue;
        private AudienceZoneBase zoneValue;

        /// <summary>
        /// The zone is stored as given with no null check, so Zone may be null.
        /// </summary>
        public FlagWithState(bool isEnabled, AudienceZoneBase zone)
        {
            IsEnabled = isEnabled;
            Zone = zone;
        }

        public bool IsEnabled
        {
            get
            {
                return enabledValue;
            }

            private set
            {
                enabledValue = value;
            }
        }

        public AudienceZoneBase Zone
        {
            get
            {
                return zoneValue;
            }

            private set
            {
                zoneValue = value;
            }
        }
    }
}
