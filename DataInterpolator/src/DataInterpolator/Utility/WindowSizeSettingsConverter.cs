/*
 * String conversion for a window's place: ConvertFrom splits the text on commas and parses each
 * piece with the invariant culture, ConvertTo joins the four values the same way, and any other
 * source or target type falls through to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace DataInterpolator.Utility
{
    /// <summary>
    /// Converts WindowSizeSettings to and from the text "Left,Top,Width,Height"
    /// that the settings file holds.
    /// </summary>
    public class WindowSizeSettingsConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);

            // Every piece is parsed before the count is checked, so a non-numeric piece throws
            // from double.Parse, while "1,2,3" parses cleanly and then fails the length check
            // below; the culture argument is ignored here.
            var parts = text.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            if (parts.Length != 4)
                throw new FormatException("Expected Left,Top,Width,Height: " + text);

            return new WindowSizeSettings { Left = parts[0], Top = parts[1], Width = parts[2], Height = parts[3] };
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var size = value as WindowSizeSettings;
            if (size == null || destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);

            // The invariant culture writes a decimal point, never a decimal comma, so the comma
            // separator stays unambiguous and ConvertFrom can read the text back.
            return string.Join(",", new[] { size.Left, size.Top, size.Width, size.Height }
                .Select(v => v.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
