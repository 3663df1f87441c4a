using System.Windows.Forms;
using System.Xml;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
	/// <summary>
	/// This interface is used to export a textlist with combinedId into an xml file with the iec-string as key.
	/// </summary>
	internal interface ILanguageExporter
	{
		/// <summary>
		/// Gets the name of the export file.
		/// </summary>
		/// <returns>The file name with extension.</returns>
		string GetExportFileName();
		/// <summary>
		/// Exports the langauge texts in the current system language to an xml file.
		/// </summary>
		/// <param name="stPath">The exported file.</param>
		/// <returns>True, if succeeded.</returns>
		bool Export(string stPath);
		/// <summary>
		/// Method ability to add additional rows to the textlist (uses same xml writer).
		/// </summary>
		/// <param name="xmlwriter"> The xml <see cref="XmlWriter">XmlWriter</see> with which to write the textlist export.</param>
		void AppendTextlistRows(System.Xml.XmlTextWriter xmlwriter);
	}
}
