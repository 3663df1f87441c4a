using System;
using System.Xml;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>Writes generated textual declarations into the host's language-model XML, written from its callers.</summary>
	internal static class TextualLanguageModelUtils
	{
		/// <summary>
		/// A global variable list in the namespace (its name) with the declared variables: the message pragma first,
		/// then the attributes given, then (LinkAlways) the attribute that links it into every application.
		/// </summary>
		internal static void WriteGlobalVarList(XmlWriter xmlWriter, Guid gdGvl, string stNamespace, DeclarationHelper declarations,
			string stMessageGuidPragma, string stAttributes, VisuSignatureFlag flag)
		{
			string stInterface = (stMessageGuidPragma ?? string.Empty) + Environment.NewLine + (stAttributes ?? string.Empty);
			if (flag == VisuSignatureFlag.LinkAlways)
				stInterface += "{attribute 'linkalways'}" + Environment.NewLine;
			xmlWriter.WriteStartElement("gvl");
			xmlWriter.WriteAttributeString("id", gdGvl.ToString());
			xmlWriter.WriteAttributeString("name", stNamespace);
			xmlWriter.WriteElementString("interface", stInterface + declarations.GetText());
			xmlWriter.WriteEndElement();
		}
	}
}
