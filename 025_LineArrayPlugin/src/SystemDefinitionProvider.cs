/*
 * Reads an acoustic model from an archive entry's raw data through the definition repository.
 */
namespace LineArrayPlugin
{
    internal class SystemDefinitionProvider : IReader2
    {
        public AcousticModel Load(IArchiveEntry entry)
        {
            return SystemDefinitionRepository.GetAcousticModel(entry.Data);
        }
    }
}
