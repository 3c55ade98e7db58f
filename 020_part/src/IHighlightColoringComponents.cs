/*
 * Declares the highlight states and the interfaces for persistable objects that turn a state, a
 * position or a base color into a color or an image.
 */
using System.Drawing;
using BRASATRA.Drawing.GUI.Interfaces;

/// <summary>
/// Other classes save these states by their integer values (None is 0 and Hidden is 5), so
/// reordering the members changes how saved data is read.
/// </summary>
public enum HighlightState
{
	None,
	Highlighted,
	Selected,
	HighlightedSelected,
	Locked,
	Hidden,
}

public interface IStateColorMap : IRegisteredObject, IIdentifiable, ILoadable, IBinaryPersistable
{
	Color this[HighlightState hs] { get; }
}

public interface IPositionalColor : IRegisteredObject, IIdentifiable, ILoadable, IBinaryPersistable
{
	Color ColorAt(HighlightState state, double pos);
}

public interface IColorSampler : IRegisteredObject, IIdentifiable, ILoadable, IBinaryPersistable
{
	Color SampleColor(double pos);
}

public interface IStateImageMap : IRegisteredObject, IIdentifiable, ILoadable, IBinaryPersistable
{
	Image this[HighlightState state] { get; }
}

public interface IHighlightStrategy : IRegisteredObject, IIdentifiable, ILoadable, IBinaryPersistable
{
	Color Apply(Color c, HighlightState state);
}
