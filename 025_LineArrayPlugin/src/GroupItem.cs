namespace LineArrayPlugin
{
    /// <summary>
    /// An item of a group with its position in the group list.
    /// </summary>
    internal class GroupItem : IEntry2
    {
        /// <summary>
        /// Row is the index in the full list from the sink, skipped groups included. Column is the
        /// index within the group.
        /// </summary>
        public GroupItem(SurfaceMaterial key, int row, int column, IPathItem value)
        {
            Key = key;
            Row = row;
            Column = column;
            Value = value;
        }

        /// <summary> The index of the group. </summary>
        public int Row { get; private set; }

        /// <summary> The index within the group. </summary>
        public int Column { get; private set; }

        /// <summary> The label of the item. </summary>
        public SurfaceMaterial Key { get; private set; }

        /// <summary> The item. </summary>
        public IPathItem Value { get; private set; }
    }
}
