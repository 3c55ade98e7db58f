/*
 * Declares converters between screen points and color vectors relative to an origin with three
 * numeric parameters, and a provider that creates them.
 */
using BRASATRA.Drawing.GUI.Interfaces;

public interface IColorConverter
{
	ColorVector ConvertForward(ScreenPoint point, ColorVector origin, double first, double second, double third);
	ScreenPoint ConvertBackward(ColorVector vector, ColorVector origin, double first, double second, double third);
}

public interface IConverterProvider
{
	IColorConverter CreateConverter();
}
