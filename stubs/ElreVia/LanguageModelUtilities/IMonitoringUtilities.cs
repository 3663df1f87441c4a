// Stand-in for the host platform: finds applications and their compile contexts for monitoring.
using System;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IMonitoringUtilities
    {
        Guid GetApplicationGuid(string stDevice, string stApplication);

        ICompileContext GetReferenceContext(Guid applicationGuid);
    }
}
