/*
 * Acts as a state-to-color map by fixing a position on a positional color source. Each lookup by
 * highlight state asks the source for its color at that stored position, so two instances can
 * share one source at different positions. The position is saved as a plain value and the source
 * as a nested object.
 */
using PropertyPath = StoreKey;
using System.Drawing;

public class PositionedHighlightColor : IStateColorMap
{
	public PositionedHighlightColor(IPositionalColor gradient, double gradientPos)
	{
		_gradient = gradient;
		_gradientPos = gradientPos;
	}

	/// <summary>
	/// Nothing is cached: every read calls the source again, so changes to the source show up at
	/// once.
	/// </summary>
	public Color this[HighlightState state]
	{
		get { return _gradient.ColorAt(state, _gradientPos); }
	}
    
    private IPositionalColor _gradient;
    private double _gradientPos;

	#region Persistence
	public ObjectId Id
	{
		get { return _id; }
	}
	private readonly ObjectId _id = new ObjectId();

	public string TypeName 
	{
		get { return ClassName; }
	}
    private const string ClassName = "BRASATRA.Drawing.HighlightColorFromGradient";

	public ClassVersion VersionInfo
	{
		get { return DefaultVersion; }
	}
	private static readonly ClassVersion DefaultVersion = new ClassVersion(1, 0);

	/// <summary>
	/// The keys "gradientPos" and "gradient" are the only link between Save and Load, so renaming
	/// one breaks loading of existing data.
	/// </summary>
	public void Save(IPropertyStore context, PropertyPath scope, SaveContext repository)
	{
		context.SetValue(scope + _gradientPosScope, _gradientPos);
		PropertySerializer.Exchange(_gradient, context, scope + _gradientScope, repository);
	}

	public void Load(IPropertyStore context, PropertyPath scope, LoadContext repository)
	{
		// A missing position defaults to 0, the start of the source's range.
		context.GetValue(scope + _gradientPosScope, ref _gradientPos, 0d);
		_gradient = (IPositionalColor)PropertySerializer.Exchange(context, scope + _gradientScope, repository);
	}

	private const string _gradientScope = "gradient";
	private const string _gradientPosScope = "gradientPos";
	#endregion
}
