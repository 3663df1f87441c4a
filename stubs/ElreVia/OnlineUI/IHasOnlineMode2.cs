// Stand-in for the host platform: a view that has an online mode.
using System;

namespace _3S.ElreVia.OnlineUI
{
    public interface IHasOnlineMode2 : IHasOnlineMode
    {
    }
}
