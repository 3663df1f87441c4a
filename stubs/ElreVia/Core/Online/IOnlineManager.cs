// Stand-in for the host platform: one version of the OnlineManager interface.
using System;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineManager
    {
        /// <summary>The online side of an application; null when the application was never online.</summary>
        IOnlineApplication GetApplication(Guid applicationGuid);

        IOnlineVarRef CreateWatch(IVarRef varRef);
    }
}
