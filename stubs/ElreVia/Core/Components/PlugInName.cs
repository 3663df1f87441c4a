// Stand-in for the host platform: names one version of a plug-in.
using System;

namespace _3S.ElreVia.Core.Components
{
    public sealed class PlugInName : IEquatable<PlugInName>
    {
        public PlugInName(Guid guid, Version version)
        {
            Guid = guid;
            Version = version;
        }

        public Guid Guid { get; }

        public Version Version { get; }

        public bool Equals(PlugInName other) => other != null && other.Guid == Guid && Equals(other.Version, Version);

        public override bool Equals(object obj) => Equals(obj as PlugInName);

        public override int GetHashCode() => Guid.GetHashCode() ^ (Version?.GetHashCode() ?? 0);

        public override string ToString() => Guid.ToString("B") + " " + Version;
    }
}
