// Stand-in for SciChart, which no registry here serves: it keeps what it is given and draws nothing.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

namespace Abt.Controls.SciChart.Visuals
{
    /// <summary>
    /// Holds its series, axes and annotations; zooming has nothing to fit since nothing is drawn.
    /// </summary>
    public class SciChartSurface : Control
    {
        public ObservableCollection<FastLineRenderableSeries> RenderableSeries { get; } = new ObservableCollection<FastLineRenderableSeries>();
        public ObservableCollection<AnnotationBase> Annotations { get; } = new ObservableCollection<AnnotationBase>();
        public IAxis XAxis { get; set; }
        public IAxis YAxis { get; set; }

        /// <summary>
        /// Does nothing in this stub; SciChart's ZoomExtentsX sets the X axis's visible range to
        /// fit the data of all series.
        /// </summary>
        public void ZoomExtentsX()
        {
        }

        /// <summary>
        /// Does nothing in this stub; in SciChart it fits the Y axis's visible range to the data.
        /// </summary>
        public void ZoomExtentsY()
        {
        }
    }
}

namespace Abt.Controls.SciChart.Visuals.RenderableSeries
{
    public class FastLineRenderableSeries : FrameworkElement
    {
        public Color SeriesColor { get; set; }
        public double StrokeThickness { get; set; }
        public object DataSeries { get; set; }
    }
}

namespace Abt.Controls.SciChart.Visuals.Axes
{
    public enum AxisAlignment
    {
        Right,
        Left,
        Top,
        Bottom,
    }

    public interface IAxis
    {
        bool DrawMinorGridLines { get; set; }
    }

    public class NumericAxis : FrameworkElement, IAxis
    {
        public string AxisTitle { get; set; }
        public DoubleRange GrowBy { get; set; }
        public DoubleRange VisibleRange { get; set; }
        public AxisAlignment AxisAlignment { get; set; }
        public bool DrawMinorGridLines { get; set; }
        public bool DrawMajorBands { get; set; }
        public string TextFormatting { get; set; }
        public ScientificNotation ScientificNotation { get; set; }
    }

    public class LogarithmicNumericAxis : NumericAxis
    {
    }
}

namespace Abt.Controls.SciChart.Visuals.Annotations
{
    public enum HorizontalAnchorPoint
    {
        Left,
        Center,
        Right,
    }

    public enum VerticalAnchorPoint
    {
        Top,
        Center,
        Bottom,
    }

    /// <summary>
    /// Keeps its position in data units and its look; any child element is its content.
    /// </summary>
    public abstract class AnnotationBase : ContentControl
    {
        public double X1 { get; set; }
        public double X2 { get; set; }
        public double Y1 { get; set; }
        public double Y2 { get; set; }
        public bool IsHidden { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public HorizontalAnchorPoint HorizontalAnchorPoint { get; set; }
        public VerticalAnchorPoint VerticalAnchorPoint { get; set; }
    }

    public class VerticalLineAnnotation : AnnotationBase
    {
    }

    public class LineArrowAnnotation : AnnotationBase
    {
    }

    public class CustomAnnotation : AnnotationBase
    {
    }
}
