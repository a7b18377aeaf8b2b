using System;
using System.ComponentModel;
using System.Globalization;

namespace QUADATO.Harness.MathLib.Converters
{
    /// <summary>
    /// Converts between Point3 and its text form for property grids.
    /// </summary>
    public class Point3Converter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
                return Point3.Parse(text);
            return base.ConvertFrom(context, culture, value);
        }
    }
}
