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

		/// <summary>
		/// The type's name as the generated code names it: a user type by the name of its declaration, after the
		/// namespace of the library that declares it; any other type as it is written.
		/// </summary>
		internal static string GetQualfiedTypeName(_3S.ElreVia.Core.LanguageModel.IPreCompileContext pcc, _3S.ElreVia.Core.LanguageModel.ICompiledType type, _3S.ElreVia.Core.LanguageModel.ISignature sign)
		{
			bool bUserType = type.Class == _3S.ElreVia.Core.LanguageModel.TypeClass.UserDefined || type.Class == _3S.ElreVia.Core.LanguageModel.TypeClass.Struct
				|| type.Class == _3S.ElreVia.Core.LanguageModel.TypeClass.Union;
			if (!bUserType || sign == null)
				return type.ToString();
			string stNamespace = string.IsNullOrEmpty(sign.LibraryPath) ? pcc?.Namespace : APEnvironment.LanguageModelMgr.GetLibraryPrecompileContext(sign.LibraryPath)?.Namespace;
			return string.IsNullOrEmpty(stNamespace) ? sign.OrgName : stNamespace + "." + sign.OrgName;
		}
}
}
