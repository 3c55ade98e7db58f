using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// The kind of a layout's element type (ILayoutState.Mode): TypeId is the id under which
    /// the tool's Types hold it (FilterProjectWriter.ApplyItems looks it up there).
    /// </summary>
    internal class ArrayType
    {
        public ArrayType(Guid typeId)
        {
            TypeId = typeId;
        }

        public Guid TypeId { get; private set; }
    }

    /// <summary>
    /// A layout box's reference to its geometry (BoxData.Reference, ILayoutState.Items):
    /// GeometryId is the id under which the tool's Geometries hold it.
    /// </summary>
    internal class BoxReference
    {
        public BoxReference(Guid geometryId)
        {
            GeometryId = geometryId;
        }

        public Guid GeometryId { get; private set; }
    }
}
