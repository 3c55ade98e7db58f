/*
 * Declares a yes-or-no check of angled elements against a preset catalog.
 */
using S4.Plugin.LineArrayElements;

namespace LineArrayPlugin
{
    internal interface IAngleValidator
    {
        bool Validate(System.Collections.Generic.IEnumerable<IElementWithAngle> elements, IPresetCatalog catalog);
    }
}
