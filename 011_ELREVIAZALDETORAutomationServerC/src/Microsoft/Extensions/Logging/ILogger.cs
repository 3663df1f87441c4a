/*
 * Declares a logging contract with trace, warning and information levels, each taking either an
 * interpolated FormattableString or an exception with a plain message.
 */
using Microsoft.Extensions.Logging;
using System;

namespace Microsoft.Extensions.Logging
{
    public interface ILogger 
    {
        void LogTrace(FormattableString str);
        void LogWarning(FormattableString str);
        void LogInformation(FormattableString str);

        void LogTrace(Exception ex, string message);
        void LogWarning(Exception ex, string message);
        void LogInformation(Exception ex, string message);
    }
}
