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
    }
}
