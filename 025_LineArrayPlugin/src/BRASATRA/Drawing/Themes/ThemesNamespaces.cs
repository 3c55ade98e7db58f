// The files that import BRASATRA.Drawing.Themes(.Interfaces) take nothing from them that is
// missing: the theme contracts they use (IDockPanel/ThemeResources, IColorSetting/ThemeColor,
// ResourceImage) are in namespace LineArrayPlugin, on 015's styles.
namespace BRASATRA.Drawing.Themes
{
}

namespace BRASATRA.Drawing.Themes.Interfaces
{
}
