/*
 * Reads one enclosure system definition from a project's indexed Data, Filename and DatabaseId
 * keys and wraps it as a FileData payload. It gives an empty result when there is no database id.
 */
using S4.Sync;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class SystemDefinitionSource : IItemSearcher
    {
        private const string NullId = "null";

        public OptionalValue<IBinaryPayload> GetItem(SourceTarget project, int index)
        {
            var databaseId = SystemDefinitionSource.GetDatabaseId(project, index);
            // A missing DatabaseId key defaults to "null", so a missing key and a stored literal
            // "null" both give the empty result. Missing Data and Filename default to an empty
            // array and an empty string.
            if (databaseId == NullId)
            {
                return (FileData)null;
            }
            var fileName = SystemDefinitionSource.GetFileName(project, index);
            var enclosure = new FileData(SystemDefinitionSource.GetData(project, index), fileName, databaseId);
            return enclosure;
        }

        private static byte[] GetData(SourceTarget project, int index)
        {
            var dataKey = string.Format("Enclosures.SystemDefinition[{0}].Data", index);
            return project.GetBytes(dataKey, new byte[0]);
        }

        private static string GetFileName(SourceTarget project, int index)
        {
            var fileNameKey = string.Format("Enclosures.SystemDefinition[{0}].Filename", index);
            return project.GetValue(fileNameKey, "");
        }

        private static string GetDatabaseId(SourceTarget project, int index)
        {
            var databaseIdKey = string.Format("Enclosures.SystemDefinition[{0}].DatabaseId", index);
            return project.GetValue(databaseIdKey, NullId);
        }
    }
}
