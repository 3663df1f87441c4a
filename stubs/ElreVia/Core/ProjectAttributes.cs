// Stand-in for the host platform: the attributes a project is created with.
using System;

namespace _3S.ElreVia.Core
{
    public static class ProjectAttributes
    {
        public static readonly Guid Primary = new Guid("{5D0E2C41-3C0B-4F5E-9B1A-6F2E4D7A0C11}");

        public static readonly Guid ReadOnly = new Guid("{0F8C6B52-8E41-4A63-9D2B-3C7E1A5F6D20}");

        public static readonly Guid ProvidesLanguageModel = new Guid("{7A3D9E14-2B6C-4F08-A1E5-9C4B8D2F3E71}");
    }
}
