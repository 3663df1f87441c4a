// Stand-in for the host platform: a section of a connector's parameters. The connector keeps its
// sections as paths (the names from the top-level section down); a parameter names the path of
// its section.
using System;
using System.Linq;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class ParameterSection : IParameterSection3
    {
        internal const char Separator = '\n';
        private readonly DeviceConnector _connector;

        internal ParameterSection(DeviceConnector connector, string stPath)
        {
            _connector = connector;
            Path = stPath;
        }

        internal string Path { get; private set; }

        public string Name => Path.Substring(Path.LastIndexOf(Separator) + 1);

        public string Description => string.Empty;

        public IParameterSection2[] SubSections => _connector._sections
            .Where(s => s.StartsWith(Path + Separator, StringComparison.Ordinal) && s.IndexOf(Separator, Path.Length + 1) < 0)
            .Select(s => (IParameterSection2)new ParameterSection(_connector, s)).ToArray();

        public IParameterSection2 AddSubSection(IStringRef name, IStringRef description, int nPosition) => _connector.AddSection(Path + Separator + name.Default);

        /// <summary>Renames the section: its subsections and parameters follow it.</summary>
        public void SetName(IStringRef name)
        {
            int nCut = Path.LastIndexOf(Separator);
            string stNew = (nCut < 0 ? string.Empty : Path.Substring(0, nCut + 1)) + name.Default;
            string Renamed(string s) => s == Path ? stNew : s != null && s.StartsWith(Path + Separator, StringComparison.Ordinal) ? stNew + s.Substring(Path.Length) : s;
            _connector._sections = _connector._sections.Select(Renamed).ToArray();
            foreach (DeviceParameter parameter in _connector._parameters)
                parameter._stSection = Renamed(parameter._stSection);
            Path = stNew;
        }

        public override bool Equals(object obj) => obj is ParameterSection other && other._connector == _connector && other.Path == Path;

        public override int GetHashCode() => Path.GetHashCode();

        public override string ToString() => Path.Replace(Separator, '/');
    }
}
