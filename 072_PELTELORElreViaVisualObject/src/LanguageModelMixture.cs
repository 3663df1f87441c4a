using System.Xml;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The language model the visual manager hands to the build, in its two forms: POUs written as text into the
	/// language-model XML (<see cref="XmlWriter"/>) and POUs built through the host's language-model builder
	/// (<see cref="LMHelp"/>), written from their callers.
	/// </summary>
	internal class LanguageModelMixture
	{
		internal LanguageModelMixture(XmlWriter xmlWriter, LanguageModelHelper lmHelp)
		{
			XmlWriter = xmlWriter;
			LMHelp = lmHelp;
		}

		internal XmlWriter XmlWriter { get; }

		internal LanguageModelHelper LMHelp { get; }
	}
}
