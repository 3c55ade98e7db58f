// The 2-D view visuals stand under two names each: the interface dumps (YlL+WK.cs) and the
// container registrations call them ElementVisu / ElementVisuBase, the visuals themselves
// ChildItem / IChildView. Both names reach the one type.
global using ElementVisu = LineArrayPlugin.ChildItem;
global using IChildView = LineArrayPlugin.ElementVisuBase;
// A 3-D model position (X, Y, Z; lghq, lghr, lghs) is Vector32 where the contours name it
// ArrayPosition.
global using ArrayPosition = LineArrayPlugin.Vector32;
// An edit tool's Options (IShape2) is its tool state (ToolState: scale, cursor limits, ToPoint).
global using IShape2 = LineArrayPlugin.ToolState;
// A visual's placement in its parent is named ElementMetrics where the wire factories hand it on.
global using ElementMetrics = LineArrayPlugin.ParentPosition;
