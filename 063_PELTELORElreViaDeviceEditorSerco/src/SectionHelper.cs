/*
 * Finds a parameter section by name among the top-level sections of a parameter set or among a
 * section's subsections, and creates it there if it is missing. The name match is exact, and the
 * first match wins.
 */
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    class SectionHelper
    {
        internal static IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
        {
            foreach (IParameterSection2 section in sections)
            {
                if (section.Name == stName)
                {
                    return section;
                }
            }
            return null;
        }

        internal static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
        {
            IParameterSection2 section;
            IParameterSection2[] arSubs;
            if (subsection == null)
            {
                arSubs = param.GetTopLevelSections();
            }
            else
            {
                arSubs = subsection.SubSections;
            }
            
            section = FindSection(arSubs, stName);
            // Nothing is created when the parameter set has no string table, so the caller gets
            // null back.
            if (section == null && param.StringTable!=null)
            {
                IStringTable stringTable = param.StringTable;
                if (subsection == null)
                {
                    // The new section's string references come from the parameter set's string
                    // table, and the first one carries stName.
                    section = param.AddParameterSection(stringTable.CreateStringRef("", "", stName), stringTable.CreateStringRef("", "", ""), -1);
                }
                else
                {
                    section =subsection.AddSubSection(stringTable.CreateStringRef("", "", stName), stringTable.CreateStringRef("", "", ""), -1);
                }
            }
            return section;
        }
    }
}
