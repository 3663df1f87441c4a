using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>The names of the generated blocks of a visualization.</summary>
    internal static class Common
    {
        /// <summary>The type name of a login visualization's block: Login gives Login__loginvis.</summary>
        internal static string GetVisuLoginTypename(string stVisuName)
        {
            return stVisuName + Constants.VISU_LOGIN_FB_EXTENSION;
        }

        /// <summary>The type name of a visualization's block: Main gives Main__vis.</summary>
        internal static string GetVisuTypename(string stVisuName)
        {
            return stVisuName + Constants.VISU_FB_EXTENSION;
        }

        /// <summary>The global variable list of the data server's variables that the visualizations read.</summary>
        internal const string GVL_DATASERVERINTERN = "_DataServerIntern";

        /// <summary>The global variable list of the data sources' variables that the visualizations read.</summary>
        internal const string GVL_DATASOURCESINTERN = "_DataSourcesIntern";

        /// <summary>Whether the visualization's methods measure their run time (calls of VisuPerformanceMeasurementStart/End): off unless switched on.</summary>
        internal static bool GenerateVisuMeasurementCode;

        /// <summary>Whether each element's calls are measured too: off unless switched on.</summary>
        internal static bool GenerateVisuElementMeasurementCode;

        /// <summary>The type name of the block that handles a visualization's input: Main gives Main__visinp.</summary>
        internal static string GetVisuInputFbName(string stVisuName)
        {
            return stVisuName + "__visinp";
        }

        /// <summary>Whether the node is a category of a hierarchical interface (its members are assigned one by one).</summary>
        internal static bool IsHierarchicalCategoryNode(ITypeNode node, int nLanguageModelVersion)
        {
            return node != null && node.Attributes != null && node.Attributes.HasAttribute("IsHierarchicalCategoryNode");
        }

        /// <summary>Whether the node is a property of a hierarchical interface: then the property's name (the attribute's value).</summary>
        internal static bool IsHierarchicalPropertyNode(ITypeNode node, int nLanguageModelVersion, out string stProperty)
        {
            stProperty = null;
            if (node == null || node.Attributes == null || !node.Attributes.HasAttribute("IsHierarchicalPropertyNode"))
                return false;
            stProperty = node.Attributes.GetAttributeValue("IsHierarchicalPropertyNode");
            return true;
        }
    }
}
