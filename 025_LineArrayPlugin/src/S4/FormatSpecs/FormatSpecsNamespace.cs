// The files that import S4.FormatSpecs take nothing from it that is missing.
namespace S4.FormatSpecs
{
}
