// Stand-in for the host platform: the online manager. No device is reached under the stand-in,
// so no application has ever been online.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{4011FBCC-C09C-4D5B-B27B-6F48D51E3BAC}")]
    [SystemInterface("_3S.ElreVia.Core.Online.IOnlineManager")]
    public class OnlineManager : IOnlineManager13
    {
        public IOnlineApplication GetApplication(Guid applicationGuid) => null;

        public IOnlineVarRef CreateWatch(IVarRef varRef) => throw new InvalidOperationException("No application is online.");
    }
}
