namespace S4.Plugin.LineArraySuspension
{
    /// <summary>
    /// A suspension point of the line array: its id and the label shown to the user.
    /// </summary>
    public class Pinpoint
    {
        public Pinpoint(string id, string label)
        {
            Id = id;
            Label = label;
        }

        public string Id { get; }

        public string Label { get; }
    }

    public interface ILineArraySuspension
    {
        System.Collections.Generic.IEnumerable<Pinpoint> SelectedPinpoints { get; }

        event System.Action SelectedPinpointsChanged;
    }
}
