namespace LineArrayPlugin
{
    /// <summary>
    /// Contains utility methods to access the project information.
    /// </summary>
    internal static class ServiceLocator
    {
        /// <summary>
        /// The project information that is used.
        /// </summary>
        private static IProjectInfo projectInfo;

        /// <summary>
        /// Sets the project information to the specified one.
        /// </summary>
        /// <param name="info">Project information to set.</param>
        public static void SetServices(IProjectInfo info)
        {
            projectInfo = info;
        }

        /// <summary>
        /// Returns the project information.
        /// </summary>
        /// <returns>Project information.</returns>
        public static IProjectInfo GetServices()
        {
            // Creates a default profile when SetServices was never called or was given null. A
            // later SetServices call replaces it.
            if (projectInfo == null)
            {
                projectInfo = new TalnoLiaProfile();
            }

            return projectInfo;
        }

        // Inside this namespace this class hides the global ServiceLocator; its services are
        // reached through it as well.
        public static Castle.Windsor.IWindsorContainer Current()
        {
            return global::ServiceLocator.Current();
        }

        public static Castle.Windsor.IWindsorContainer GetCurrent()
        {
            return global::ServiceLocator.GetCurrent();
        }

        public static ServiceResolver zv()
        {
            return global::ServiceLocator.zv();
        }

        public static ServiceResolver zu()
        {
            return global::ServiceLocator.zu();
        }

        public static ServiceResolver GetSettings()
        {
            return global::ServiceLocator.GetSettings();
        }

        public static ServiceResolver GetUnits()
        {
            return global::ServiceLocator.GetUnits();
        }

        public static Geometry.IViewMessenger riwg()
        {
            return global::ServiceLocator.riwg();
        }
    }
}
