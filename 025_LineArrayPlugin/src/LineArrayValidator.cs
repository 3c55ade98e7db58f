/*
 * Checks whether a chain of angled elements forms an allowed line array; an empty chain fails. The
 * first element's TypeId picks a profile from the catalog. The remaining elements must number
 * between the profile's Height and Width inclusive, and each must have a Sections entry. Every
 * adjacent pair must then resolve to scene info whose nodes include the earlier element's
 * AngleToNextElement.
 */
using System.ComponentModel.Composition;
using System.Linq;

namespace LineArrayPlugin
{
    [Export]
    internal class LineArrayValidator : IAngleValidator
    {
        public bool Validate(System.Collections.Generic.IEnumerable<S4.Plugin.LineArrayElements.IElementWithAngle> elements, IPresetCatalog catalog)
        {
            // Materialised once because the sequence is read by Any, First, Skip and the angle
            // loop.
            S4.Plugin.LineArrayElements.IElementWithAngle[] allElements = elements.ToArray();
            if (!allElements.Any())
            {
                return false;
            }
            string typeId = allElements.First().TypeId;
            if (!catalog.Profiles.ContainsKey(typeId))
            {
                return false;
            }
            ILayoutShape profile = catalog.Profiles[typeId];
            S4.Plugin.LineArrayElements.IElementWithAngle[] remaining = allElements.Skip(1).ToArray();
            // The conditions short-circuit left to right, so Resolve is called only after the
            // count and section checks pass. For example, four elements leave three remaining,
            // which pass when Height <= 3 <= Width.
            return LineArrayValidator.IsCountInRange(profile, remaining) && remaining.All((S4.Plugin.LineArrayElements.IElementWithAngle element) => catalog.Sections.ContainsKey(element.TypeId)) && !LineArrayValidator.HasInvalidAngle(catalog, allElements, typeId, profile.IsVisible);
        }

        private static bool HasInvalidAngle(IPresetCatalog catalog, S4.Plugin.LineArrayElements.IElementWithAngle[] elements, string typeId, bool reversed)
        {
            // N elements give N-1 pairs, so the last element's AngleToNextElement is never read.
            for (int num = 0; num < elements.Length - 1; num++)
            {
                string currentTypeId = elements[num].TypeId;
                string nextTypeId = elements[num + 1].TypeId;
                // For a reversed profile, each pair is passed to Resolve as (next, current).
                ISceneInfo info = reversed ? catalog.Resolve(nextTypeId, currentTypeId, typeId) : catalog.Resolve(currentTypeId, nextTypeId, typeId);
                if (info == null)
                {
                    return true;
                }
                double angleBetweenComponents = elements[num].AngleToNextElement;
                if (!info.Nodes.Any((FieldArgument node) => NumericComparer.AreEqual(node.Value, angleBetweenComponents, 5)))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsCountInRange(ILayoutShape profile, S4.Plugin.LineArrayElements.IElementWithAngle[] elements)
        {
            int num = elements.Length;
            return num >= profile.Height && num <= profile.Width;
        }
    }
}
