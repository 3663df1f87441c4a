// Stand-in for the host platform: the attributes a project is created with.
using System;

namespace _3S.ElreVia.Core
{
    public static class ProjectAttributes
    {
        public static readonly Guid Primary = new Guid("{5D0E2C41-3C0B-4F5E-9B1A-6F2E4D7A0C11}");
    }
}
