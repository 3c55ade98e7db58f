/*
 * Maps each highlight state to its own color sampler, so a state and a position pick a color from
 * that state's gradient. The map is filled through the indexer. When saved, it becomes a
 * string-keyed table of nested samplers, and Load rebuilds it from that table.
 */
using PropertyPath = StoreKey;
using System.Collections.Generic;
using System.Drawing;

public class HighlightGradientMap : IPositionalColor
{
	/// <summary>
	/// A state with no sampler gives Color.Pink instead of throwing.
	/// </summary>
	public Color ColorAt(HighlightState state, double pos)
	{
        if (_map.TryGetValue(state, out var gradient))
		{
			return gradient.SampleColor(pos);
		}

		return Color.Pink;
	}

	/// <summary>
	/// The getter throws KeyNotFoundException for a state that has never been set. The setter adds
	/// or replaces, so the last assignment wins.
	/// </summary>
	public IColorSampler this[HighlightState hs]
	{
		get	{ return _map[hs]; }
        set { _map[hs] = value;	}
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
    public const string TypeKey = "BRASATRA.Drawing.HighlightGradient";

	public ClassVersion VersionInfo
	{
		get { return DefaultVersion; }
	}
	public static readonly ClassVersion DefaultVersion = new ClassVersion(1, 0);

	/// <summary>
	/// The enum's integer value is the text key, for example Selected becomes "2". Renumbering
	/// HighlightState would therefore attach saved samplers to different states.
	/// </summary>
	public void Save(IPropertyStore context, PropertyPath scope, SaveContext repository)
	{
		Dictionary<string, IColorSampler> colorTables = new Dictionary<string, IColorSampler>();
		foreach (var key in _map.Keys)
		{
			colorTables.Add(((int)key).ToString(), _map[key]);
		}
	
		PropertySerializer.Exchange<IColorSampler>(colorTables, context, scope + _mapScope, repository);
	}

	/// <summary>
	/// The existing map is discarded, and each key is parsed back to its integer state; int.Parse
	/// throws on a key that is not numeric.
	/// </summary>
	public void Load(IPropertyStore context, PropertyPath scope, LoadContext repository)
	{
        var colorTables = PropertySerializer.Exchange<IColorSampler>(context, scope + _mapScope, repository);
		_map = new Dictionary<HighlightState, IColorSampler>();
		foreach (var key in colorTables.Keys)
		{
			_map.Add((HighlightState)int.Parse(key), colorTables[key]);
		}
	}
	#endregion

	private Dictionary<HighlightState, IColorSampler> _map = new Dictionary<HighlightState, IColorSampler>();

	private const string _mapScope = "_map";
}
