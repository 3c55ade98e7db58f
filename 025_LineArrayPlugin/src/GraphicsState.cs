/*
 * A mutable bundle of drawing parameters plus IsSameAs, which tells whether two snapshots match.
 * Each property only stores its value. IsSameAs checks the focus flag, source position, protoSqDm,
 * layout fields, angle and magicArea in that order and stops at the first difference.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class GraphicsState
    {
        RectangleF visibleRectValue;
        PointF absSourcePosValue;
        float protoSqDmValue;
        Quality coordSysValue;
        bool hasFocusAreaValue;
        int magicAreaValue;
        double angleDegValue;
        /// <summary>
        /// Holds whatever Matrix it is given; nothing here copies or disposes it.
        /// </summary>
        Matrix transMatrixValue;

        public RectangleF visibleRect
        {
            get { return visibleRectValue; }
            set { visibleRectValue = value; }
        }

        public PointF absSourcePos
        {
            get { return absSourcePosValue; }
            set { absSourcePosValue = value; }
        }

        public float protoSqDm
        {
            get { return protoSqDmValue; }
            set { protoSqDmValue = value; }
        }

        public Quality coordSys
        {
            get { return coordSysValue; }
            set { coordSysValue = value; }
        }

        public bool hasFocusArea
        {
            get { return hasFocusAreaValue; }
            set { hasFocusAreaValue = value; }
        }

        public int magicArea
        {
            get { return magicAreaValue; }
            set { magicAreaValue = value; }
        }

        public double angleDeg
        {
            get { return angleDegValue; }
            set { angleDegValue = value; }
        }

        public Matrix transMatrix
        {
            get { return transMatrixValue; }
            set { transMatrixValue = value; }
        }

        /// <summary>
        /// Floating values are compared with tolerances. angleDeg may differ by less than 1E-09,
        /// while protoSqDm must differ by less than float.Epsilon, the smallest positive float,
        /// which only an exact match meets. A null other throws on the first property read.
        /// </summary>
        public bool IsSameAs(GraphicsState other)
        {
            return
                other.hasFocusArea == this.hasFocusArea
                && this.HasSameSourcePosition(other)
                && (Math.Abs(other.protoSqDm - this.protoSqDm) < float.Epsilon)
                && this.HasSameLayout(other)
                && (Math.Abs(other.angleDeg - this.angleDeg) < 1E-09)
                && other.magicArea == this.magicArea;
        }
        /// <summary>
        /// Exact comparison with ==, without tolerance, for the rectangle, coordSys, position and
        /// matrix.
        /// </summary>
        private bool HasSameLayout(GraphicsState other)
        {
            return
                other.visibleRect == this.visibleRect
                && other.coordSys == this.coordSys
                && other.absSourcePos == this.absSourcePos
                && other.transMatrix == this.transMatrix;
        }
        private bool HasSameSourcePosition(GraphicsState other)
        {
            if (this.absSourcePos != null)
                return this.absSourcePos.Equals(other.absSourcePos);
            return other.absSourcePos == null;
        }
    }
}
