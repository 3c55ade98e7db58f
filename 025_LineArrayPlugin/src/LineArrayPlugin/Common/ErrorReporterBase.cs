namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// What an error report tells about where the error happened: a derived class's public text
    /// properties (e.g. ImportContext's ServerAddress, ApplicationName, ApplicationVersion),
    /// listed by GetDetails as name and value.
    /// </summary>
    internal abstract class ErrorReporterBase
    {
        public IEnumerable<KeyValuePair<string, string>> GetDetails()
        {
            return GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.PropertyType == typeof(string) && property.GetIndexParameters().Length == 0)
                .OrderBy(property => property.Name)
                .Select(property => new KeyValuePair<string, string>(property.Name, (string)property.GetValue(this, null) ?? string.Empty))
                .ToList();
        }
    }
}

namespace BRASATRA.Drawing.TwoD.Extensions
{
}

namespace S4.SignalProc
{
}
