namespace LineArrayPlugin
{
    internal partial interface IElement2
    {
        /// <summary>
        /// The receivers anchored to the area (ReceiverModel.Anchor); ProjectModel moves them to
        /// the receiver list when the zone goes.
        /// </summary>
        System.Collections.Generic.List<ReceiverModel> Strokes { get; }
    }
}
