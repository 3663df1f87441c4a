using System;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// Carries no message or inner exception. The type alone tells callers that monitoring did not
    /// start.
    /// </summary>
    public class MonitorFailedToStartException : Exception
    {
        public MonitorFailedToStartException()
            : base()
        {
        }
    }
}
