// The host library's namespace for the system-definition (.gll) format. The import flags
// (SettingsFlag, SoundSourceTypeFlag, SoundSourceTypeDependency) import it; the types they use
// from the format (SystemSpec, IBlobDecoder) stand under the names the rest of the program uses,
// so the namespace is declared here without types of its own.
namespace AppHost.Gll
{
}
