/*
 * Lets a property grid show a PointF as text and rebuild one from its expanded X and Y
 * sub-properties.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms.Design;
using System.Globalization;
public class PointFConverter : ExpandableObjectConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(String))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(String))
        {
            PointF point = ((PointF)value);
            float x = point.X;
            // ToString without arguments uses the current culture, so (1.5, 2) can display as
            // "1.5; 2" or "1,5; 2".
            return x.ToString() + "; " + point.Y.ToString();
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
        return true;
    }
    public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
    {
        if (propertyValues != null)
        {
            // X and Y must be boxed floats, because an unboxing cast of any other type throws. A
            // null dictionary yields null.
            return new PointF((float)propertyValues["X"], (float)propertyValues["Y"]);
        }
        return null;
    }
}
