// The frame a path's points are given in (IHeaderItem.Anchor, IViewport.Position) is IScene:
// the implementers return an IScene there.
global using IPathContext = LineArrayPlugin.IScene;
