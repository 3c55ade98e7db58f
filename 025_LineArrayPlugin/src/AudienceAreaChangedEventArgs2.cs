using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    /// <summary>
    ///   <para>A summary of the grid area changed event as an object.</para>
    /// </summary>
    /// 
    /// <remarks>
    ///   <para>This class sercves as an interface to the information handed over by the AudienceAreaChanged event.</para>
    /// </remarks>
    class AudienceAreaChangedEventArgs2
    {
        /// <summary>
        /// All values are set once in the constructor.
        /// </summary>
        private object source;
        public object Source
        {
            get { return source; }
            private set { source = value; }
        }
        private BRASATRA.Focus.Model.AudienceAreaChangedTypes areaChangeType;
        public BRASATRA.Focus.Model.AudienceAreaChangedTypes AreaChangeType
        {
            get { return areaChangeType; }
            private set { areaChangeType = value; }
        }
        private BRASATRA.Focus.Model.ProjectChangedStage stage;
        public BRASATRA.Focus.Model.ProjectChangedStage Stage
        {
            get { return stage; }
            private set { stage = value; }
        }
        /// <summary>
        /// Create new instance of AudienceAreaChangedEventArgs with source, change type and stage.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="areaChangeType"></param>
        /// <param name="stage"></param>
        public AudienceAreaChangedEventArgs2(object source, AudienceAreaChangedTypes areaChangeType, ProjectChangedStage stage)
        {
            Source = source;
            AreaChangeType = areaChangeType;
            Stage = stage;
        }

        /// <summary>
        /// With a null Source the text becomes "AudienceAreaChangedEventArgs(, type, stage)". The
        /// printed name has no "2" suffix.
        /// </summary>
        public override string ToString()
        {
            return
            "AudienceAreaChangedEventArgs(" +
            Source?.ToString() +
            ", " +
            AreaChangeType.ToString() +
            ", " +
            Stage.ToString() +
            ")";
        }
    }
}
