// Stand-in for the host platform: the online instance an editor shows (its application and instance path).
using System;

namespace _3S.ElreVia.OnlineUI
{
    public struct OnlineState
    {
        public Guid OnlineApplication;
        public string InstancePath;
    }
}
