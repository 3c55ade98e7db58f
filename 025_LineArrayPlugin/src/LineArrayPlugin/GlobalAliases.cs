// Other names under which 025's files use the theme types (ThemeInterfaces.cs): ThemeResources is
// the theme (IDockPanel), ThemeColor one of its colours (IColorSetting).
global using ThemeResources = LineArrayPlugin.IDockPanel;
global using ThemeColor = LineArrayPlugin.IColorSetting;
// A visual's point list is 005's PolygonData (the points of a polygon or line, read by index).
global using PointList = PolygonData;
// The chart layers' paint event (008): its handler and arguments under the names 025 uses.
global using PaintArgs = LayerPaintArgs;
global using ILayerEventHandler = ResultHandler;
// A value with the label a list shows for it (a frequency or pressure preset) is FieldArgument.
global using PriceTier = FieldArgument;
// A view's projection frame and its plane go by two names each (CoordinateFrame.cs).
global using ProjectionTransform = LineArrayPlugin.CoordinateFrame;
global using ScreenTransform = LineArrayPlugin.Plane3D;
// The item a view's side-view layer edits is the scene node itself (PanelFactory hands one out,
// ChildrenHost.AddItems takes them).
global using AudienceEditor = LineArrayPlugin.IItemMirror;
// A straight piece of a line in a view's plane is Segment2D (Start, End).
global using Range2 = LineArrayPlugin.Segment2D;
// The chart element a view's mouse handling measures is IChartElement.
global using Visu = LineArrayPlugin.IChartElement;
// The view sections' interface goes by two names: IRectangle in the contracts (IProvidedItem,
// IOrigin), IBoundingBox in their implementers.
global using IRectangle = LineArrayPlugin.IBoundingBox;
