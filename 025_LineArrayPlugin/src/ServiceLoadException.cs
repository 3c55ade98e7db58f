/*
 * Thrown by DatabaseServiceLauncher when the new service fails its lgcl check.
 */
namespace LineArrayPlugin
{
    using System;

    public class ServiceLoadException : Exception
    {
        public ServiceLoadException(string message)
            : base(message)
        {
        }
    }
}
