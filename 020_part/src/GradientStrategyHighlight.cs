/*
 * Produces a highlight color at a position in two stages: a color sampler gives the base color at
 * that position, then a highlight strategy adjusts it for the highlight state. Both collaborators
 * come from the constructor and are persisted as nested objects under their own sub-keys of the
 * scope, so Load replaces them with whatever the store holds.
 */
using PropertyPath = StoreKey;
using System.Drawing;

public class GradientStrategyHighlight : IPositionalColor
{
	public GradientStrategyHighlight(IColorSampler gradient, IHighlightStrategy strategy)
	{
		_strategy = strategy;
		_gradient = gradient;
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
    public const string TypeKey = "BRASATRA.Drawing.HighlightGradientDecorator";

	public ClassVersion VersionInfo
	{
		get { return DefaultVersion; }
	}
	public static readonly ClassVersion DefaultVersion = new ClassVersion(1, 0);

	/// <summary>
	/// The strategy and the sampler are written as nested objects under the "_strategy" and
	/// "_gradient" sub-keys, and Load reads back the same sub-keys.
	/// </summary>
	public void Save(IPropertyStore context, PropertyPath scope, SaveContext repository)
	{
		PropertySerializer.Exchange(_strategy, context, scope + _strategyScope, repository);
		PropertySerializer.Exchange(_gradient, context, scope + _gradientScope, repository);
	}

	/// <summary>
	/// The results are cast straight to the expected interfaces, so a stored object of another type
	/// makes the cast throw.
	/// </summary>
	public void Load(IPropertyStore context, PropertyPath scope, LoadContext repository)
	{
		_strategy = (IHighlightStrategy)PropertySerializer.Exchange(context, scope + _strategyScope, repository);
		_gradient = (IColorSampler)PropertySerializer.Exchange(context, scope + _gradientScope, repository);
	}
	
	private const string _strategyScope = "_strategy";
	private const string _gradientScope = "_gradient";
	#endregion

	/// <summary>
	/// The sampler sees only the position and the strategy sees only the state, so every highlight
	/// state shares one gradient and differs only by the strategy's adjustment.
	/// </summary>
	public Color ColorAt(HighlightState state, double pos)
	{
		return _strategy.Apply(_gradient.SampleColor(pos), state);
	}

	IHighlightStrategy _strategy;
	IColorSampler _gradient;
}
