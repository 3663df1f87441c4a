using System.Text;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The identifier under which generated code reads an entry of the visualization style (a named colour or
	/// font): a global of the style's globals, named after the entry's canonical name.
	/// </summary>
	internal static class StylesNamedObjectsHelper
	{
		/// <summary>The globals of the visualization style.</summary>
		private const string StyleGlobals = "VisuStyleGlobals";

		/// <summary>
		/// The entry's canonical name as an IEC identifier (each character that may not stand in one becomes an
		/// underscore), qualified by the style's globals where asked.
		/// </summary>
		internal static string GetNamedObjectIdentifier(string stCanonicalName, bool bQualified)
		{
			var sb = new StringBuilder();
			foreach (char c in stCanonicalName ?? string.Empty)
				sb.Append(char.IsLetterOrDigit(c) && c < 128 || c == '_' ? c : '_');
			if (sb.Length == 0 || char.IsDigit(sb[0]))
				sb.Insert(0, '_');
			return bQualified ? StyleGlobals + "." + sb : sb.ToString();
		}

		/// <summary>The identifier of the entry as an expression of the generated code.</summary>
		internal static _3S.ElreVia.Core.LanguageModel.IExpression GetNamedObjectIdentifierExpr(string stCanonicalName, bool bQualified, CodeGeneration.LanguageModelHelper lmHelp)
		{
			string stIdentifier = GetNamedObjectIdentifier(stCanonicalName, false);
			return bQualified
				? (_3S.ElreVia.Core.LanguageModel.IExpression)lmHelp.Builder.CreateCompoAccessExpression(null, lmHelp.CreateVarExpr(StyleGlobals), lmHelp.CreateVarExpr(stIdentifier))
				: lmHelp.CreateVarExpr(stIdentifier);
		}
	}
}
