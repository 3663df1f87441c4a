/*
 * A logging service that records messages against an object's Guid, with a severity and a format
 * string plus arguments. Callers can query the recorded errors and warnings, or clear them.
 */
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;

namespace FenveZa.OfflineCyclicData.Messages
{
    public interface ICyclicMessageService
    {
        IMessageCategory LinksBuildMessageCategory { get; }

        void LogMessage(MessageType type, Severity serverity, Guid objectGuid, string format, params object[] args);

        void LogWarning(Guid objectGuid, string format, params object[] args);

        void LogInfo(Guid objectGuid, string format, params object[] args);

        void LogError(Guid objectGuid, string format, params object[] args);

        void LogEnhanced(Guid objectGuid, string format, params object[] args);

        bool HasErrors();

        /// <summary>
        /// The out array returns that object's errors alongside the result.
        /// </summary>
        bool HasErrors(Guid objectGuid, out string[] errors);

        bool HasWarnings();

        bool HasWarnings(Guid objectGuid, out string[] warnings);

        void Clear();
    }
}
