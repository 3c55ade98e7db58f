/*
 * Adapts a header item to a line-array element. The type id, label and acoustic-source flag are
 * copied once, at construction. The angle to the next element comes from the header's body row and
 * is recomputed, with AngleChanged raised, whenever that row raises Changed. The handler is
 * attached in the constructor and detached only in Dispose, so the owner must dispose each element
 * to release it from the row.
 */
using System;
using S4.Plugin.LineArrayMechanics;

namespace LineArrayPlugin
{
    internal class LineArrayElement : IElement, IDisposable
    {
        private readonly bool positiveDirection;
        private readonly IRowItem row;
        private readonly string typeId;
        private readonly string label;
        private readonly bool hasAcousticSource;

        private S4.Plugin.LineArrayMechanics.Angle angleToNextElement;

        internal LineArrayElement(IHeaderItem header, bool positiveDirection)
        {
            this.positiveDirection = positiveDirection;
            hasAcousticSource = header.IsOpen;
            label = header.Text;
            typeId = header.Caption;
            row = header.Body;
            // The handler is attached before the first UpdateAngle. A header without a body keeps
            // a fixed angle of zero.
            if (row != null)
                row.Changed += UpdateAngle;
            UpdateAngle();
        }

        public void Dispose()
        {
            if (row != null)
                row.Changed -= UpdateAngle;
        }

        public string TypeId { get { return typeId; } }
        public string Label { get { return label; } }
        public bool HasAcousticSource { get { return hasAcousticSource; } }
        public event Action AngleChanged;
        public S4.Plugin.LineArrayMechanics.Angle AngleToNextElement { get { return angleToNextElement; } private set { angleToNextElement = value; } }

        /// <summary>
        /// The row weight is multiplied by the direction sign. For example, a weight of 2.5 with
        /// positiveDirection false gives -2.5. With no row, the angle is 0 and the name is empty.
        /// </summary>
        private void UpdateAngle()
        {
            int sign = positiveDirection ? 1 : -1;
            double angle = row?.Weight * sign ?? 0;
            string name = row?.Name ?? "";
            AngleToNextElement = new S4.Plugin.LineArrayMechanics.Angle(name, angle);
            // During construction no handler can be attached yet, so this first raise reaches
            // nobody.
            EventHelper.Raise(AngleChanged);
        }
    }
}
