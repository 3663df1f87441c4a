// Stand-in for the host platform: the standard properties of the frame element that an interface may
// offer. The host reads them from the frame element's type; the stand-in's element repository has no frame
// element, so it holds the names it is given (SetStandardFrameProperties; none at first), the defaults (those
// an interface gets with its first entry) first. It has no type nodes for them, so a property's shown name
// is its own name.
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.VisualObject
{
    public static class HierarchicalStandardPropertiesUtils
    {
        private static List<string> s_defaults = new List<string>();

        private static List<string> s_others = new List<string>();

        public static void SetStandardFrameProperties(IEnumerable<string> defaults, IEnumerable<string> others)
        {
            s_defaults = defaults?.ToList() ?? new List<string>();
            s_others = others?.ToList() ?? new List<string>();
        }

        /// <summary>All the standard frame properties (bAll), or only the defaults.</summary>
        public static List<string> GetStandardFrameProperties(bool bAll, bool bLocalized, HierarchicalPropertiesEditorMode mode)
            => bAll ? s_defaults.Concat(s_others).ToList() : s_defaults.ToList();

        /// <summary>The standard frame properties that none of the entries (nor their children) holds yet.</summary>
        public static List<string> GetAvailableStandardFrameProperties(IEnumerable<IHierarchicalPropertiesNodeBase> entries, HierarchicalPropertiesEditorMode mode)
        {
            var used = new HashSet<string>(Flat(entries).OfType<IHierarchicalStandardPropertyNode>().Select(e => e.DataEntry.Name));
            return GetStandardFrameProperties(true, false, mode).Where(n => !used.Contains(n)).ToList();
        }

        /// <summary>The shown names a standard property row may choose from: all of them (the stand-in does not
        /// see which the editor's other rows hold).</summary>
        public static List<string> GetFilteredStandardFrameProperties(ITreeTableNode sentinel, ITreeTableNode node, HierarchicalPropertiesEditorMode mode)
            => GetStandardFrameProperties(true, true, mode);

        /// <summary>The type node of the standard frame property (by its name, or its shown name); the stand-in has none and
        /// gives the property's name.</summary>
        public static ITypeNode FindStandardFramePropertyNode(string stName, out string stPropertyName, bool bByDisplayName)
        {
            stPropertyName = stName;
            return null;
        }

        private static IEnumerable<IHierarchicalPropertiesNodeBase> Flat(IEnumerable<IHierarchicalPropertiesNodeBase> entries)
            => (entries ?? Enumerable.Empty<IHierarchicalPropertiesNodeBase>()).SelectMany(e => new[] { e }.Concat(Flat(e.Children)));
    }
}
