// Stand-in for SciChart, which no registry here serves: it keeps what it is given and draws nothing.
namespace Abt.Controls.SciChart.Utility
{
    public interface ISciChartLoggerFacade
    {
        void Log(string formatString, params object[] args);
    }

    /// <summary>
    /// Hands each line to the logger set last; with none set, lines are dropped.
    /// </summary>
    public class SciChartDebugLogger
    {
        private ISciChartLoggerFacade logger;

        public static SciChartDebugLogger Instance { get; } = new SciChartDebugLogger();

        public void SetLogger(ISciChartLoggerFacade logger)
        {
            this.logger = logger;
        }

        public void WriteLine(string formatString, params object[] args)
        {
            logger?.Log(formatString, args);
        }
    }
}
