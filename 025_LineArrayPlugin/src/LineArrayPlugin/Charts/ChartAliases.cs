// The charts' layers paint with 008's LayerPaintArgs (area, graphics, axis maps); the level view
// names them DrawEventArgs. The level view's axis settings are one AxisLabel under two names.
global using DrawEventArgs = LayerPaintArgs;
global using AxisOptions = LineArrayPlugin.AxisLabel;
