using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// A file of an HTML5 control that a visualization uses: the control it belongs to, the file's name in the
	/// control's folder and its name in the download (which names the control, as the files of all controls go into
	/// one folder of the runtime).
	/// </summary>
	internal class Html5Control : WebvisuDownloadFile
	{
		internal Html5Control(IHtml5VisualElementIdentification html5VisualElementIdentification, string stOriginalFileName, string stFileName, byte[] fileContent)
			: base(stFileName, fileContent)
		{
			Html5VisualElementIdentification = html5VisualElementIdentification;
			OriginalFileName = stOriginalFileName;
		}

		internal IHtml5VisualElementIdentification Html5VisualElementIdentification { get; }

		internal string OriginalFileName { get; }
	}
}
