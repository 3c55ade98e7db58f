namespace LineArrayPlugin
{
    /// <summary>
    /// Builds the level view's hover item over its level range: it shows the position and the
    /// level under the pointer in the status bar (LevelCurveDragHandler).
    /// </summary>
    internal class ExtendedOptimizerFactory : IRangeBuilder
    {
        public IItemMirror BuildRange(IDrawingListener listener, IExtentSource extent, IRangeValue range)
        {
            return new ModelNode2(0, new LevelCurveDragHandler(listener, extent, range));
        }
    }
}
