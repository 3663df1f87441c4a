using System.Linq;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Sections of a connector's parameter set.
    /// </summary>
    internal static class ParameterHelper
    {
        /// <summary>
        /// The section of the name below the parent (null: a top-level section), created with the
        /// description when it does not exist; null when the set has no string table.
        /// </summary>
        internal static IParameterSection2 GetOrCreateSection(IParameterSet2 ps, IParameterSection2 parent, string stName, string stDescription = "")
        {
            IParameterSection2[] sections = parent == null ? ps.GetTopLevelSections() : parent.SubSections;
            IParameterSection2 section = sections.FirstOrDefault(s => s.Name == stName);
            if (section == null && ps.StringTable != null)
            {
                IStringRef name = ps.StringTable.CreateStringRef("", "", stName);
                IStringRef description = ps.StringTable.CreateStringRef("", "", stDescription ?? string.Empty);
                section = parent == null ? ps.AddParameterSection(name, description, -1) : parent.AddSubSection(name, description, -1);
            }
            return section;
        }
    }
}
