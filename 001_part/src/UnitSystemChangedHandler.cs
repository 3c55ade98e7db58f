/// <summary>
/// UnitConverter raises this only when UseMetric actually changes, passing the new value; true
/// means metric.
/// </summary>
public delegate void UnitSystemChangedHandler(bool useMetric);
