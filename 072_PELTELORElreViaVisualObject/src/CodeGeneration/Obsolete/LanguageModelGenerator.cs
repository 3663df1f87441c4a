using System.Xml;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// Writes generated textual POUs into the host's language-model XML: a function block as a pou (its declaration
	/// as the interface, its body), each method as a method of it.
	/// </summary>
	internal class LanguageModelGenerator
	{
		private readonly XmlWriter _xmlWriter;

		internal LanguageModelGenerator(XmlWriter xmlWriter)
		{
			_xmlWriter = xmlWriter;
		}

		internal void WriteFunctionBlock(FbHelper fb)
		{
			_xmlWriter.WriteStartElement("pou");
			_xmlWriter.WriteAttributeString("id", fb.PouGuid.ToString());
			_xmlWriter.WriteAttributeString("name", fb.Name);
			_xmlWriter.WriteElementString("interface", fb.GetInterface());
			_xmlWriter.WriteElementString("body", fb.Body ?? string.Empty);
			_xmlWriter.WriteEndElement();
			foreach (MethodHelper method in fb.Methods)
			{
				_xmlWriter.WriteStartElement("method");
				_xmlWriter.WriteAttributeString("id", GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid, fb.PouGuid, method.Name, GuidHelper.UUIDVersion.FifthVersion).ToString());
				_xmlWriter.WriteAttributeString("pou-id", fb.PouGuid.ToString());
				_xmlWriter.WriteAttributeString("name", method.Name);
				_xmlWriter.WriteElementString("interface", method.GetInterface());
				_xmlWriter.WriteElementString("body", method.Statements.GetText());
				_xmlWriter.WriteEndElement();
			}
		}
	}
}
