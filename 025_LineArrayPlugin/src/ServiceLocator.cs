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
    }
}
