// Stand-in for the host platform: makes the arguments of online variable references in an application.
using System;

namespace _3S.ElreVia.LanguageModel.OnlineValues
{
    public interface IOnlineVarRefCreateArgumentsFactory
    {
        void Initialize(Guid applicationGuid);
    }
}
