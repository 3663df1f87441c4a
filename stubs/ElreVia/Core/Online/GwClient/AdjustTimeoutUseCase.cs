// Stand-in for the host platform: the use cases for which a gateway channel adjusts its timeout.

using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Core.Online.GwClient
{
    public enum AdjustTimeoutUseCase
    {
    }
}
