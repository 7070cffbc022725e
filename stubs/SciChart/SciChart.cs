// Stand-in for SciChart, which no registry here serves: it keeps what it is given and draws nothing.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart.Visuals")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart.Visuals.Axes")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart.Visuals.RenderableSeries")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart.Visuals.Annotations")]

namespace Abt.Controls.SciChart
{
    public enum ScientificNotation
    {
        None,
        Normalized,
    }

    /// <summary>
    /// A range from Min to Max; XAML gives it as "min, max".
    /// </summary>
    [TypeConverter(typeof(DoubleRangeConverter))]
    public class DoubleRange
    {
        public DoubleRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Get-only in this stub; SciChart's DoubleRange lets Min and Max be set after
        /// construction.
        /// </summary>
        public double Min { get; }
        public double Max { get; }
    }

    public class DoubleRangeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string text))
                return base.ConvertFrom(context, culture, value);
            string[] parts = text.Split(',');
            if (parts.Length != 2)
                throw new FormatException("A DoubleRange is written as \"min, max\": " + text);
            return new DoubleRange(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }
}
