/*
 * Tests the canvas layer. AxisScaler maps a 100×100 model box to view pixels under three placement
 * modes. ObjectGraph hides overlapping labels by priority and enumerates only enabled depths.
 * CanvasController puts removed items back and sizes the view from margins given in metres.
 * FakeView stands in for the on-screen view: it records Resize calls, counts Reset calls and fires
 * Loaded on demand.
 */
using System;
using System.Drawing;
using System.Linq;
using Xunit;

public class CanvasFrameworkTests
{
    static AxisScaler Scaler(int width, int height, PlacementInfo placement) =>
        new AxisScaler(new BoundingBox(new Point2D(0, 0), new Point2D(100, 100)), TextAlignment.MiddleCenter, 1, 1, placement, width, height, new FillStyle(0, 0, 0, 0), TextAlignment.BottomLeft);

    [Fact]
    public void AxisScalerMapsModelToPixelsAndBack()
    {
        // A 200x100 view of a 100x100 model: uniform scale 1, centred, y flipped.
        var scaler = Scaler(200, 100, PlacementInfo.Uniform);
        // Uniform scale is min(200/100, 100/100) = 1; centring adds (200-100)/2 = 50 to x, so 10
        // becomes 60, and the flip turns y 20 into 100-20 = 80.
        var pixel = scaler.Render(new Point2D(10, 20), new Bounds(), RenderOptions.World);
        Assert.Equal(60, pixel.X, 9);
        Assert.Equal(80, pixel.Y, 9);
        var model = scaler.Translate(new Point2D(60, 20));
        Assert.Equal(10, model.X, 9);
        Assert.Equal(20, model.Y, 9);
        // With device options a length is returned without scaling.
        Assert.Equal(5.0, scaler.Measure(5, RenderOptions.Device));
    }

    [Fact]
    public void AxisScalerPlacementModes()
    {
        var stretch = Scaler(200, 100, PlacementInfo.Stretch);
        // Stretch scales each axis on its own: 200/100 = 2 across and 100/100 = 1 down.
        Assert.Equal(2, stretch.Width, 9);
        Assert.Equal(1, stretch.Height, 9);
        var fill = Scaler(200, 100, PlacementInfo.UniformToFill);
        // UniformToFill takes the larger of the two ratios, 2, for both axes.
        Assert.Equal(2, fill.Height, 9);
        var raised = 0;
        fill.Modified += () => raised++;
        // A new 400×100 offset raises the fill scale to 400/100 = 4 and fires Modified exactly
        // once.
        fill.Offset = Tuple.Create(400, 100);
        Assert.Equal(4, fill.Width, 9);
        Assert.Equal(1, raised);
    }

    /// <summary>
    /// Every label has the same text and position, so any two overlap and only the priority tells
    /// them apart.
    /// </summary>
    static TextLabel Label(int priority) =>
        new TextLabel("Label", new Point2D(0, 0), new ColorStop(Color.Black), 1, FontFamilyKind.Arial, false, TextAlignment.MiddleCenter, true, true, priority);

    [Fact]
    public void ObjectGraphHidesOverlappingTextsOfLowerPriority()
    {
        var scaler = Scaler(100, 100, PlacementInfo.Uniform);
        var graph = new ObjectGraph(new TextBoundsProvider(scaler, new TextMeasurer()));
        var closed = new TestLayer(0, true);
        closed.TextLabels.Add(Label(1));
        closed.TextLabels.Add(Label(5));
        var open = new TestLayer(0, false);
        open.TextLabels.Add(Label(1));
        open.TextLabels.Add(Label(5));
        graph.AddItems(new GraphicNodeBase[] { closed, open });
        var layouts = graph.ToList();
        // In the closed layer the priority-1 label loses to the overlapping priority-5 one; in the
        // open layer both stay visible.
        Assert.Equal(new[] { false, true }, layouts.Single(n => n.Layer == closed).Flags);
        Assert.Equal(new[] { true, true }, layouts.Single(n => n.Layer == open).Flags);
    }

    [Fact]
    public void ObjectGraphEnumeratesOnlyEnabledDepthsAndFollowsItsSources()
    {
        // Only depth 2 is enabled, so a layer at depth 1 is held but not enumerated.
        var graph = new ObjectGraph(new TextBoundsProvider(Scaler(100, 100, PlacementInfo.Uniform), new TextMeasurer()), false, new[] { 2 });
        var low = new TestLayer(1);
        var high = new TestLayer(2);
        var changes = 0;
        graph.Changed += () => changes++;
        graph.AddItems(new GraphicNodeBase[] { low, high });
        Assert.Same(high, graph.Single().Layer);
        // Moving the layer to an enabled depth makes the graph enumerate it with no re-add.
        low.MoveTo(2);
        Assert.Equal(2, graph.Count());
        graph.RemoveItems(new[] { high.Tags });
        Assert.Same(low, graph.Single().Layer);
        // One change each for the add, the move and the removal.
        Assert.Equal(3, changes);
    }

    [Fact]
    public void CanvasControllerAddKeysPutsRemovedItemsBack()
    {
        // No text bounds provider is given, since this test only adds and removes items.
        var graph = new ObjectGraph(null);
        var controller = new CanvasController(Scaler(100, 100, PlacementInfo.Uniform), new FakeView(), graph);
        var node = new TestLayer(1);
        graph.AddItems(new GraphicNodeBase[] { node });
        graph.RemoveItems(new[] { node.Tags });
        // AddKeys takes the removed item's tags and returns that same instance to the graph.
        controller.AddKeys(new[] { node.Tags });
        Assert.Same(node, graph.Single().Layer);
    }

    [Fact]
    public void CanvasControllerSizesTheViewFromMarginsInMetres()
    {
        var scaler = Scaler(100, 100, PlacementInfo.Uniform);
        var view = new FakeView { Columns = 300, Rows = 200 };
        var controller = new CanvasController(scaler, view, new ObjectGraph(null));
        // On Loaded the controller copies the view's columns and rows into the scaler's offset.
        view.RaiseLoaded();
        Assert.Equal(Tuple.Create(300, 200), scaler.Offset);
        // 0.01 m at 96 pixels per inch is 37.8 pixels, cut to 37.
        controller.CanvasBounds = new PageMargins(0.01, 0.01, 0, 0);
        Assert.Equal(Tuple.Create(75, 1), view.Size);
        Assert.Equal(37, scaler.Fill.MargineLeft);
        var resets = view.Resets;
        controller.EnableId(3);
        // Enabling an id that is already enabled does not reset the view again.
        controller.EnableId(3);
        Assert.Equal(resets + 1, view.Resets);
    }

    /// <summary>
    /// Implements only what the controller tests read: Resize stores the size and Reset increments
    /// a counter. The other events are never raised.
    /// </summary>
    class FakeView : ICanvasView
    {
        public Tuple<int, int> Size;
        public int Resets;
        public void Resize(int columns, int rows) => Size = Tuple.Create(columns, rows);
        public int Columns { get; set; }
        public int Rows { get; set; }
        public Color Tint { get; set; }
        public void RaiseLoaded() => Loaded();
        public event Action Loaded;
        public event Action<DrawItem, ObjectIdentity> ItemAttached;
        public event Action<Point2D> Selected;
        public event Action<MouseButtonIndex, Point2D> PointerPressed;
        public event Action<MouseButtonIndex, Point2D> PointerReleased;
        public event Action<Point2D> Focused;
        public event Action<MouseButtonIndex, Point2D> PointerMoved;
        public event Action Cleared;
        public event Action<Key> KeyDown;
        public event Action<Key> KeyUp;
        public void ApplyChange(CursorKind request) { }
        public void Attach(DrawItem item, AttachOptions options) { }
        public void Reset() => Resets++;
        public bool IsVisible { get; set; }
        public bool IsEnabledFlag { get; set; }
        public object Snapshot() => this;
        public bool IsSelected { get; set; }
        public int ZOrder { get; set; }
    }
}
