using System.Collections.Generic;
using System.Drawing;

namespace BRASATRA.Core
{
    /// <summary>
    /// The element a node, item or handler belongs to: an identity (026's ItemKey).
    /// </summary>
    public class Element : ObjectId
    {
    }

    /// <summary>
    /// A colour of the drawing (002's ColorStop, 005's ColorValue).
    /// </summary>
    public class BrushInfo : ColorStop
    {
        public BrushInfo(Color color, string name = null) : base(color, name)
        {
        }
    }

    /// <summary>
    /// The corners of a shape (005's PolygonData).
    /// </summary>
    public class TargetShape : PolygonData
    {
        public TargetShape(IEnumerable<Point2D> points) : base(points)
        {
        }
    }

    /// <summary>
    /// The visible content area of a document (026's ExtentBox).
    /// </summary>
    public interface ContentModel : ExtentBox
    {
    }
}
