// The 2-D view visuals stand under two names each: the interface dumps (YlL+WK.cs) and the
// container registrations call them ElementVisu / ElementVisuBase, the visuals themselves
// ChildItem / IChildView. Both names reach the one type.
global using ElementVisu = LineArrayPlugin.ChildItem;
global using ElementVisuBase = LineArrayPlugin.IChildView;
// An edit tool's Options (IShape2) is its tool state (ToolState: scale, cursor limits, ToPoint).
global using IShape2 = LineArrayPlugin.ToolState;
