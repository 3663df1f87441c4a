/*
 * Receiver contract with two flags a caller can read and three setters for general information,
 * hierarchical properties and the text encoding.
 */
using System.Text;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	internal interface IHtml5ControlParseSink
	{
		bool IncludeComments { get; }
		bool IncludeEncoding { get; }

		void SetGeneralInformation(IHtml5ControlGeneralInformation ident);
		void SetHierarchicalProperties(IHierarchicalProperties hierarchicalProperties);
		void SetEncoding(Encoding encoding);
	}
}
