// The drawer names 005's scene primitives so: a polyline, an outlined polygon, a filled polygon, a
// polygon shaded from its corners' colours, an image and a text (005's TextLabelBase, which 026
// calls CellIndex).
global using PolylineItem = Polyline;
global using PolygonItem = StyledPolygon;
global using FillItem = FilledPolygon;
global using GradientRegionItem = ColoredPolygon;
global using ImageItem = ImageLayer;
global using TextItem = TextLabelBase;
