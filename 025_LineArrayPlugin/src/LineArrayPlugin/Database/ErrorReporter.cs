namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The database queries of the main window and the system-definition repository, made for the
    /// local database service of an import context; the context's details (server address,
    /// application name and version) go with any error report about them (Details).
    /// </summary>
    internal class ErrorReporter : QueryObjectFactory
    {
        private readonly ErrorReporterBase context;

        public ErrorReporter(ErrorReporterBase context)
            : base(ServerOf(context))
        {
            this.context = context;
        }

        public IEnumerable<KeyValuePair<string, string>> Details => context.GetDetails();

        private static DatabaseService ServerOf(ErrorReporterBase context)
        {
            ImportContext import = context as ImportContext;
            if (import == null)
            {
                throw new ArgumentException("The queries need the import context of a database service.", "context");
            }
            return import.Server;
        }
    }
}
