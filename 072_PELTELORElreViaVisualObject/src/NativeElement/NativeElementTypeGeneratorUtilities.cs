using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	internal static class NativeElementTypeGeneratorUtilities
	{
		/// <summary>
		/// The name of the variable that describes the type: one identifier for each type name, e.g. "STRING(20)"
		/// gives __typeDesc_STRING_20_, "Lib.E_Color" gives __typeDesc_Lib_E_Color.
		/// </summary>
		internal static string GetStandardTypeDescName(string stTypeName)
		{
			return "__typeDesc_" + Regex.Replace(stTypeName.Trim(), "[^A-Za-z0-9_]", "_");
		}
	}
}
