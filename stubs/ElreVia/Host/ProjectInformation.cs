// Stand-in for the host platform: the project information object of a project (a library project's
// title, version, company and such values as "VisuElements"), its values stored with the project.
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectInfoObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{3B1C6E2A-8D4F-4A7B-9E05-6C2D8F1A4B73}")]
    public class ProjectInformation : PlainObject, IProjectInfoObject
    {
        [DefaultSerialization("Values")]
        private Dictionary<string, string> _values = new Dictionary<string, string>();

        public object GetValue(string stKey) => _values.TryGetValue(stKey, out string value) ? value : null;

        public bool ContainsValue(string stKey) => _values.ContainsKey(stKey);

        public void PutValue(string stKey, object value) => _values[stKey] = value?.ToString();

        public override object Clone()
        {
            var clone = (ProjectInformation)base.Clone();
            clone._values = new Dictionary<string, string>(_values);
            return clone;
        }
    }
}
