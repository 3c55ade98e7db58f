/*
 * Rewrites a project's settings so that each sound source whose SystemDefinitionDatabaseId equals
 * one Id gets another Id instead. The constructor only stores its arguments; the work happens in
 * Dismiss.
 */
namespace LineArrayPlugin
{
    public class SystemDefinitionIdReplacer : IDismissable
    {
        private readonly DataStore _projectSettings;
        private readonly string _idToBeReplaced;
        private readonly string _replacementId;

        public SystemDefinitionIdReplacer(DataStore projectSettings, string idToBeReplaced, string replacementId)
        {
            Guard.NotNull(projectSettings, "projectSettings");
            Guard.NotNull(idToBeReplaced, "idToBeReplaced");
            Guard.NotNull(replacementId, "replacementId");

            _projectSettings = projectSettings;
            _idToBeReplaced = idToBeReplaced;
            _replacementId = replacementId;
        }

        public void Dismiss()
        {
            var numberOfSoundSoures = _projectSettings.miuk("Project.SoundSourcesManager.Count", 0);

            // Entries are visited by index from 0 up to the stored count minus one. For a count of
            // 3, the keys SoundSource[0] to SoundSource[2] are checked, and only exact,
            // case-sensitive matches are overwritten.
            for (var i = 0; i < numberOfSoundSoures; i++)
            {
                var key = string.Format("Project.SoundSourcesManager.SoundSource[{0}].SystemDefinitionDatabaseId", i);
                if (_projectSettings.miuk(key, "") == _idToBeReplaced)
                {
                    _projectSettings.miuz(key, _replacementId);
                }
            }
        }
    }
}
