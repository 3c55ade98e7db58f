/*
 * Passes splay-angle requests straight to the element source: setting the angle from an element to
 * the next one, and listing the angles available for that step.
 */
using System.Collections.Generic;
using S4.Plugin.LineArraySplayAngles;
using S4.Plugin.LineArrayMechanics;

namespace LineArrayPlugin
{
    using Angle = S4.Plugin.LineArrayMechanics.Angle;

    class LineArraySplayAnglesAdapter : ILineArraySplayAngles
    {
        private readonly IElementAngleSource elementSource;

        public LineArraySplayAnglesAdapter(IElementAngleSource eventBasedLineArrayProcessor)
        {
            elementSource = eventBasedLineArrayProcessor;
        }

        public void SetAngleToNextElement(IElement element, Angle angle)
        {
            elementSource.SetAngle(element, angle);
        }

        public IEnumerable<Angle> GetAvailableAnglesToNextElement(IElement element)
        {
            // Returns the source's sequence unchanged, with no filtering or ordering applied here.
            return elementSource.GetAngles(element);
        }
    }
}
