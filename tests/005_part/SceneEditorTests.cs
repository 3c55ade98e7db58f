/*
 * Tests the 2D scene document: hit testing and dragging of nodes, cancelling a drag, hidden
 * parents, and pixel thresholds that follow the view scale. It also checks the proximity mappers
 * and move tracker beneath these, and the per-corner colour check of ColoredPolygon. Node and
 * Component are fakes that give each node one edit session carrying its shape. A node is
 * hit-testable only after both SelectNodes and a SelectById with an id equal to its Depth; the
 * tests make these calls in either order. Hovers sets the hover with a pointer drag from far away
 * and asks whether anything lies under the end point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BRASATRA.Drawing.TwoD.GuiInterfaces;
using Xunit;
using Vector2 = Point2D;
using Dimension = RenderOptions;

public class SceneEditorTests
{
    class Node : ISceneNode
    {
        /// <summary>
        /// The component's NodeId reads ObjectId, whose property initialiser has already run before
        /// the constructor body, so the component points back at this node; Bounds.pnhg is
        /// forwarded as the node's Destroyed event.
        /// </summary>
        public Node(int depth, ICoordinateMapper shape, bool visible = true, params Node[] children)
        {
            Depth = depth;
            IsVisible = visible;
            Children = children;
            Components = new[] { new Component { NodeId = ObjectId, Shape = shape } };
            Bounds.pnhg += () => Destroyed?.Invoke(this);
        }

        public ObjectIdentity ObjectId { get; } = new ObjectIdentity();
        public Bounds Bounds { get; } = new Bounds();
        public bool IsVisible { get; }
        public int Depth { get; }
        public IEnumerable<ISceneNode> Children { get; }
        public IEnumerable<IEditSession> Components { get; }
        public event Action<ISceneNode> Destroyed;
        public event Action<ISceneNode> Attached;
        public event Action<ISceneNode> Activated;
        public event Action<ISceneNode, ICollection<ISceneNode>> ChildrenAdded;
        public event Action<ISceneNode, ICollection<ISceneNode>> ChildrenRemoved;
    }

    class Component : IEditSession
    {
        public ObjectIdentity NodeId { get; set; }
        public ICoordinateMapper Shape { get; set; }
    }

    /// <summary>
    /// A 10 by 10 square at the origin in drawing units; scale and layout are passed through as the
    /// mapper's last two arguments, and the threshold test below uses 5 with Inches.
    /// </summary>
    static RectangleProximity Box(Dimension layout = Dimension.Drawing, double scale = 0) =>
        new RectangleProximity(new BoundingBox(new Vector2(0, 0), new Vector2(10, 10)), Dimension.Drawing, scale, layout);

    static bool Hovers(Document doc, Vector2 point)
    {
        // The drag starts at (-100, -100), outside every test box, so the hover result depends
        // only on the end point.
        doc.PointerDrag(new Vector2(-100, -100), point);
        return doc.TryGetHover(out _);
    }

    [Fact]
    public void DocumentHitTestsAndDragsTheTopmostNode()
    {
        var doc = new Document();
        var low = new Node(0, Box());
        var high = new Node(1, Box());
        doc.SelectNodes(new[] { low, high });
        // Nodes have been added but no id is selected yet, so nothing hovers.
        Assert.False(Hovers(doc, new Vector2(5, 5)));
        doc.SelectById(0);
        doc.SelectById(1);
        Assert.True(Hovers(doc, new Vector2(5, 5)));
        // Both boxes cover (5, 5); only the node with the higher Depth moves, by the drag delta (8
        // - 5, 9 - 5) = (3, 4).
        doc.StartTool(MouseButton.Left);
        doc.PointerDrag(new Vector2(5, 5), new Vector2(8, 9));
        doc.EndTool(MouseButton.Left);
        Assert.Equal(new Vector2(3, 4), high.Bounds.chsv.dqde);
        Assert.Equal(new Vector2(0, 0), low.Bounds.chsv.dqde);
        doc.DeselectById(0);
        // With the low node deselected, only the moved high box remains, spanning 3..13 by 4..14:
        // (12, 13) hits it and (1, 1) misses.
        Assert.True(Hovers(doc, new Vector2(12, 13)));
        Assert.False(Hovers(doc, new Vector2(1, 1)));
    }

    [Fact]
    public void CancelledDragPutsTheNodeBackAndRemovedNodesAreDropped()
    {
        var doc = new Document();
        var node = new Node(0, Box());
        doc.SelectNodes(new[] { node });
        doc.SelectById(0);
        Hovers(doc, new Vector2(5, 5));
        doc.StartTool(MouseButton.Left);
        doc.PointerDrag(new Vector2(5, 5), new Vector2(7, 5));
        // CancelTool puts the node back at its start although the drag had moved it 2 units to the
        // right.
        doc.CancelTool();
        Assert.Equal(new Vector2(0, 0), node.Bounds.chsv.dqde);
        Assert.True(Hovers(doc, new Vector2(5, 5)));
        // Deselecting by ObjectId drops the node and clears the current hover at once, before any
        // further pointer movement.
        doc.DeselectIds(new[] { node.ObjectId });
        Assert.False(doc.TryGetHover(out _));
        Assert.False(Hovers(doc, new Vector2(5, 5)));
    }

    [Fact]
    public void HiddenParentsHideChildrenAndPixelDistancesFollowTheScale()
    {
        var doc = new Document();
        doc.SelectById(0);
        // The child is visible but its parent is not, so neither can be hovered.
        doc.SelectNodes(new[] { new Node(0, Box(), false, new Node(0, Box())) });
        Assert.False(Hovers(doc, new Vector2(5, 5)));

        // 3 drawing units from the box, with a threshold of 5 pixels.
        doc = new Document();
        doc.SelectById(0);
        doc.SelectNodes(new[] { new Node(0, Box(Dimension.Inches, 5)) });
        // At the default scale, 3 drawing units lie within the 5-pixel threshold; after
        // SetScale(2, 2) the same 3 units span 6 pixels, which is beyond it.
        Assert.True(Hovers(doc, new Vector2(13, 5)));
        doc.SetScale(2, 2);
        Assert.False(Hovers(doc, new Vector2(13, 5)));
    }

    [Fact]
    public void ProximityMappers()
    {
        var segment = new LineSegmentProximity(new Vector2(0, 0), new Vector2(10, 0), Dimension.Drawing, 1, Dimension.Drawing);
        // MapPoint gives the offset from the nearest point of the segment: (4, 3) projects to (4,
        // 0), giving (0, 3); a point past the end, such as (11, 0), gets double.MaxValue in X.
        Assert.Equal(new Vector2(0, 3), segment.MapPoint(new Vector2(4, 3)));
        Assert.Equal(double.MaxValue, segment.MapPoint(new Vector2(11, 0)).X);
        // Outside the box the offset is taken from the nearest box point, (0, 10), so (-2, 13)
        // maps to (-2, 3).
        Assert.Equal(new Vector2(-2, 3), Box().MapPoint(new Vector2(-2, 13)));
        var anchor = new AnchorTransform(new Vector2(1, 1), 5, Dimension.Drawing, 1, Dimension.Drawing);
        // The offset (6, 8) from the anchor has length 10; shortening it by 5 along the same
        // direction gives (3, 4), and (2, 2) lies within 5 of the anchor, so it maps to zero.
        Assert.Equal(new Vector2(3, 4), anchor.MapPoint(new Vector2(7, 9)));
        Assert.Equal(new Vector2(0, 0), anchor.MapPoint(new Vector2(2, 2)));
    }

    [Fact]
    public void MoveTrackerPansFromWhereTheMoveBegan()
    {
        var bounds = new Bounds(new Vector2(10, 0), 0);
        var tracker = new MoveTracker(bounds);
        tracker.BeginMove(new Vector2(100, 100));
        tracker.ContinueMove(new Vector2(105, 98));
        // The tracker adds the pointer delta since BeginMove, (5, -2), to the starting position
        // (10, 0).
        Assert.Equal(new Vector2(15, -2), bounds.chsv.dqde);
    }

    [Fact]
    public void ColoredPolygonNeedsOneColourPerCorner()
    {
        var triangle = new PolygonData(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1) });
        var red = new ColorStop(Color.Red);
        // Two colours for three corners throws ArgumentException; one colour per corner is
        // accepted.
        Assert.Throws<ArgumentException>(() => new ColoredPolygon(triangle, new[] { red, red }));
        var polygon = new ColoredPolygon(triangle, new[] { red, red, red });
    }
}
