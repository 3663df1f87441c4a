// Stand-in for the host platform: the factory of online variable references' arguments, for one application.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.LanguageModel.OnlineValues;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5E0C2B7A-94D1-4F36-8A2E-1C7B3D9F6E04}")]
    public class OnlineVarRefCreateArgumentsFactory : IOnlineVarRefCreateArgumentsFactory
    {
        public Guid ApplicationGuid { get; private set; }

        public void Initialize(Guid applicationGuid) => ApplicationGuid = applicationGuid;
    }
}
