/// <summary>
/// Hands out a new TextMeasurer, each with its own measuring Graphics, on every call.
/// </summary>
public class MeasurerFactory : IMeasurerFactory
{
    public ITextMeasurer CreateMeasurer()
    {
        return new TextMeasurer();
    }
}
