// Stand-in for the DevAge helper library that ships with the SourceGrid grid control (not
// served): the visual elements, alignment and number converter the program's grid cells use.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace DevAge.Drawing
{
    public enum ContentAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}

namespace DevAge.Drawing.VisualElements
{
    /// <summary>
    /// Something drawn behind or around a cell.
    /// </summary>
    public interface IVisualElement
    {
    }

    /// <summary>
    /// A plain background of one colour.
    /// </summary>
    public class BackgroundSolid : IVisualElement
    {
        public BackgroundSolid(Color backColor)
        {
            BackColor = backColor;
        }

        public Color BackColor { get; set; }
    }
}

namespace DevAge.ComponentModel.Converter
{
    /// <summary>
    /// Converts between a number type and its text in a .NET number format, in the current
    /// culture.
    /// </summary>
    public class NumberTypeConverter : TypeConverter
    {
        public NumberTypeConverter(Type numberType, string format)
        {
            NumberType = numberType;
            Format = format;
        }

        public Type NumberType { get; }

        public string Format { get; set; }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                double number = double.Parse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture ?? CultureInfo.CurrentCulture);
                return Convert.ChangeType(number, NumberType, CultureInfo.InvariantCulture);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is IFormattable)
            {
                return ((IFormattable)value).ToString(Format, culture ?? CultureInfo.CurrentCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
