// Declared for its importers (GlobalFilterHost); nothing they use is missing from it.
namespace BRASATRA.Drawing.TwoD.GenericGui
{
}
