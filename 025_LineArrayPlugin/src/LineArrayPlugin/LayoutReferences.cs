namespace LineArrayPlugin
{
    /// <summary>
    /// The kind of a layout's element type (ILayoutState.Mode): TypeId is the key under which
    /// the tool's Types (its frames) hold it (FilterProjectWriter.ApplyItems looks it up there).
    /// </summary>
    internal class ArrayType
    {
        public ArrayType(string typeId)
        {
            TypeId = typeId;
        }

        public string TypeId { get; private set; }
    }

    /// <summary>
    /// A layout box's reference to its geometry (BoxData.Reference, ILayoutState.Items):
    /// GeometryId is the key under which the tool's Geometries (its box kinds) hold it.
    /// </summary>
    internal class BoxReference
    {
        public BoxReference(string geometryId)
        {
            GeometryId = geometryId;
        }

        public string GeometryId { get; private set; }
    }
}
