using System.Collections.Generic;

/// <summary>
/// Saved window bounds per Key; LoadBounds gives null for a Key never saved.
/// </summary>
public class LayoutStore
{
	private readonly Dictionary<string, WindowBounds> _bounds = new Dictionary<string, WindowBounds>();

	public void SaveBounds(string key, WindowBounds bounds)
	{
		_bounds[key] = bounds;
	}

	public WindowBounds? LoadBounds(string key)
	{
		WindowBounds bounds;
		return _bounds.TryGetValue(key, out bounds) ? bounds : (WindowBounds?)null;
	}
}
