namespace LineArrayPlugin
{
    /// <summary>
    /// Takes points and directions of an item's own frame into world coordinates: a point
    /// (PositionAt) is placed, a direction (ToGlobalDirection, ydty) only turned.
    /// </summary>
    internal static class RenderHelper
    {
        public static IPosition PositionAt(IRenderTarget anchor, IPosition local) => anchor.ToGlobal(local);

        public static IPosition ToGlobalDirection(IRenderTarget anchor, IPosition direction) =>
            anchor.ToGlobal(direction) - anchor.ToGlobal(IPosition.Origin());

        public static IPosition ydty(DefaultSolver owner, IPosition direction)
        {
            Vector3 turned = owner.ToWorld(new Vector3(direction.X, direction.Y, direction.Z)) - owner.ToWorld(new Vector3(0, 0, 0));
            return new IPosition(turned.X, turned.Y, turned.Z);
        }
    }
}
