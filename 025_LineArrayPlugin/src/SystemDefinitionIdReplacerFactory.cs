/*
 * Exported IDismissableProvider that builds a SystemDefinitionIdReplacer for the given settings
 * and Ids. The settings stay unchanged until Dismiss is called on the result.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export(typeof(IDismissableProvider))]
    public class SystemDefinitionIdReplacerFactory : IDismissableProvider
    {
        public IDismissable Open(DataStore projectSettings, string idToBeReplaced, string replacementId)
        {
            return new SystemDefinitionIdReplacer(projectSettings, idToBeReplaced, replacementId);
        }
    }
}
