// Stand-in for SciChart, which no registry here serves: it keeps what it is given and draws nothing.
using System.Collections.Generic;

namespace Abt.Controls.SciChart.Model.DataSeries
{
    /// <summary>
    /// Keeps the points appended to it, in order.
    /// </summary>
    public class XyDataSeries<TX, TY>
    {
        private readonly List<TX> xValues = new List<TX>();
        private readonly List<TY> yValues = new List<TY>();

        public string SeriesName { get; set; }

        public void Clear()
        {
            xValues.Clear();
            yValues.Clear();
        }

        public void Append(IEnumerable<TX> x, IEnumerable<TY> y)
        {
            xValues.AddRange(x);
            yValues.AddRange(y);
        }
    }
}
