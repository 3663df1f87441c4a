// Stand-in for the host platform: a string table whose texts are their defaults (one language).
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class StringTable : IStringTable
    {
        private sealed class StringRef : IStringRef
        {
            public string Namespace { get; set; }

            public string Identifier { get; set; }

            public string Default { get; set; }

            public override string ToString() => Default;
        }

        public IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault) =>
            new StringRef { Namespace = stNamespace, Identifier = stIdentifier, Default = stDefault };
    }
}
