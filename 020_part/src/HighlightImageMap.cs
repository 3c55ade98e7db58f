/*
 * Maps each highlight state to an image, and returns the system error icon for any state without
 * one. Each image is saved as PNG bytes under a per-state key, together with a list of the state
 * numbers. Load first reads that list and then decodes each state's bytes. The decoding streams
 * are kept open for as long as the map holds the images.
 */
using PropertyPath = StoreKey;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

public class HighlightImageMap : IStateImageMap
{
	public Image this[HighlightState hs]
	{
        get
		{
			// A missing state does not throw; it yields a new bitmap of the error icon on every
			// call.
			if (_map.TryGetValue(hs, out Image image))
			{
				return image;
			}

			return SystemIcons.Error.ToBitmap();
		}

		set
		{
            _map[hs] = value;
        }
	}

	#region Persistence
	public ObjectId Id
	{
		get { return _id; }
	}
	private readonly ObjectId _id = new ObjectId();

	public string TypeName 
	{
		get { return TypeKey; }
	}
    public const string TypeKey = "BRASATRA.Drawing.HighlightImage";

	public ClassVersion VersionInfo
	{
		get { return DefaultVersion; }
	}
	public static readonly ClassVersion DefaultVersion = new ClassVersion(1, 0);

	/// <summary>
	/// Each state's bytes are stored under "_mapHighlightState" plus its integer, for example
	/// Locked becomes "_mapHighlightState4". The "_mapKeys" list is what tells Load which entries
	/// exist.
	/// </summary>
	public void Save(IPropertyStore context, PropertyPath scope, SaveContext repository)
	{
		List<int> keys = new List<int>();
		foreach (var hs in _map.Keys)
		{
			keys.Add((int)hs);
			MemoryStream stream = new MemoryStream();
			_map[hs].Save(stream, System.Drawing.Imaging.ImageFormat.Png);
			context.SetValue(scope + _mapScope + "HighlightState" + ((int)hs).ToString(), stream.ToArray());
			stream.Dispose();
		}

		context.SetValue(scope + _mapScope + "Keys", keys.ToArray());
	}

	/// <summary>
	/// A missing key list defaults to an empty array, which leaves the map empty.
	/// </summary>
	public void Load(IPropertyStore context, PropertyPath scope, LoadContext repository)
	{
		_map = new Dictionary<HighlightState, Image>();
		// Image.FromStream needs its stream to stay open while the image is in use, so every
		// stream is kept in _streams instead of being disposed.
		_streams = new List<MemoryStream>();
        
		int[] highlightStates = null;
		context.GetValue(scope + _mapScope + "Keys", ref highlightStates, new int[0]);
		
		byte[] buffer = null;
		foreach (var hs in highlightStates)
		{
			// A missing entry defaults to an empty array, and Image.FromStream throws when given
			// no image data.
			context.GetValue(scope + _mapScope + ("HighlightState" + hs), ref buffer, new byte[0]);
			MemoryStream stream = new MemoryStream(buffer);
			_streams.Add(stream);
			_map.Add((HighlightState)hs, Image.FromStream(stream));
		}
	}
	#endregion

	private Dictionary<HighlightState, Image> _map = new Dictionary<HighlightState, Image>();
	private List<MemoryStream> _streams;

	private const string _mapScope = "_map";
}
