namespace LineArrayPlugin
{
    /// <summary>
    /// Factory for mapping points data objects.
    /// </summary>
    internal class MappingPointsDataObjectFactory : IProducer2
    {
        /// <summary>
        /// Provide a instance of a <see cref="MappingPointsDataObject"/>.
        /// </summary>
        /// <returns>A new, empty mapping points data object.</returns>
        public IChannelData Create()
        {
            // Every call returns a new instance with an empty point list.
            return new MappingPointsDataObject();
        }
    }
}
