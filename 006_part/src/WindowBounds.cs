/// <summary>
/// A window's position and size; the empty constructor leaves all four at zero.
/// </summary>
public struct WindowBounds
{
	public WindowBounds()
	{
	}

	public int Left { get; set; }

	public int Top { get; set; }

	public int Width { get; set; }

	public int Height { get; set; }
}
