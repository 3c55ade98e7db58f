namespace LineArrayPlugin
{
    using System;

    /// <summary>
    /// A project or database item could not be loaded, or the database service failed a request.
    /// </summary>
    public class ProjectLoadException : Exception
    {
        public ProjectLoadException()
        {
        }

        public ProjectLoadException(string message)
            : base(message)
        {
        }

        public ProjectLoadException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
