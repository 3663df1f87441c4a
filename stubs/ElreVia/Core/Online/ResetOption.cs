// Stand-in for the host platform: how an online application is reset.
namespace _3S.ElreVia.Core.Online
{
    public enum ResetOption
    {
        Warm,
        Cold,
        Origin,
        ResetCold = Cold,
    }
}
