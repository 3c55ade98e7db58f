/// <summary>
/// One choice of axis limits offered by an IAxisSelection.
/// </summary>
public interface IAxisLimit
{
}

/// <summary>
/// One choice of axis space (scale) offered by an IAxisSelection.
/// </summary>
public interface IAxisSpace
{
}
