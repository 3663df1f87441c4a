// Stand-in for the host platform: the option storage: keeps option values in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{8E479A99-1001-45C5-877C-AD0F75A02E3B}")]
    [SystemInterface("_3S.ElreVia.Core.Options.IOptionStorage")]
    public class OptionStorage : IOptionStorage4
    {
        private readonly Dictionary<OptionRoot, OptionKey> _roots = new Dictionary<OptionRoot, OptionKey>();

        public IOptionKey GetRootKey(OptionRoot root)
        {
            if (!_roots.TryGetValue(root, out OptionKey key))
                _roots[root] = key = new OptionKey(root.ToString(), this);
            return key;
        }

        public event OptionEventHandler OptionChanged;

        public event OptionEventHandler OptionDeleted;

        public event OptionEventHandler OptionCreated;

        internal void OnOptionCreated(OptionKey key) => OptionCreated?.Invoke(this, new OptionEventArgs(key));

        internal void OnOptionChanged(OptionKey key) => OptionChanged?.Invoke(this, new OptionEventArgs(key));

        internal void OnOptionDeleted(OptionKey key) => OptionDeleted?.Invoke(this, new OptionEventArgs(key));

        /// <summary>Writes the options below the root as XML: a Key element a key, a Value element (name, type, text) a value.</summary>
        public void Save(OptionRoot root, Stream stream) => Element((OptionKey)GetRootKey(root)).Save(stream);

        private static XElement Element(OptionKey key) => new XElement("Key", new XAttribute("Name", key.Name ?? string.Empty),
            key.ValueNames.Select(n => new XElement("Value", new XAttribute("Name", n), new XAttribute("Type", key[n]?.GetType().FullName ?? string.Empty), Convert.ToString(key[n], CultureInfo.InvariantCulture))),
            key.SubKeyNames.Select(n => Element((OptionKey)key.OpenSubKey(n))));
    }
}
