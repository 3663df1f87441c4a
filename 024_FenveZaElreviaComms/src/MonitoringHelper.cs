using System.Collections.Generic;
using _3S.ElreVia.Core.Online;

namespace FenveZa.Elrevia.Comms
{
    /// <summary>
    /// The monitoring expressions an online application is asked to monitor, and the watch list of those it reads:
    /// the list follows the expressions added and removed when it is updated.
    /// </summary>
    public class MonitoringHelper
    {
        private readonly List<IMonitoringExpression> _expressions = new List<IMonitoringExpression>();

        public WatchList WatchList { get; } = new WatchList();

        public void AddMonitoringExpression(IMonitoringExpression monexp)
        {
            lock (_expressions)
                _expressions.Add(monexp);
        }

        public void RemoveMonitoringExpression(IMonitoringExpression monexp)
        {
            lock (_expressions)
                _expressions.Remove(monexp);
        }

        public void UpdateWatchList()
        {
            lock (_expressions)
                WatchList.Set(_expressions.ToArray());
        }
    }

    /// <summary>The expressions that are read, as the last update of the monitoring helper left them.</summary>
    public class WatchList
    {
        private IMonitoringExpression[] _expressions = new IMonitoringExpression[0];

        public IMonitoringExpression[] GetExpressions() => _expressions;

        internal void Set(IMonitoringExpression[] expressions) => _expressions = expressions;
    }
}
