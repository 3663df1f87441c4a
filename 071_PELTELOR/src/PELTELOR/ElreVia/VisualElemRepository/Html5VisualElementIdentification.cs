/*
 * Reads one HTML5 control's description file into an identification for the repository, and finds
 * all such files under a source's control folder. The constructor parses the XML once and keeps
 * only the name, company and version. Every other member the interface asks for is fixed and
 * empty.
 */
using System.Drawing;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// An HTML5 control installed in a source: the folder "Html5Controls/&lt;name&gt;" with its description
	/// file "&lt;name&gt;.html5control.xml" (Html5Control/General: Name, Company, Version) and its files.
	/// </summary>
	internal class Html5VisualElementIdentification : IHtml5VisualElementIdentification
	{
		internal const string DescriptionFileExtension = ".html5control.xml";

		internal Html5VisualElementIdentification(string stDescriptionFile, IRepositorySource source)
		{
			var document = new XmlDocument();
			// XmlDocument.Load throws if the file is missing or is not well-formed XML, and the
			// exception passes out of the constructor.
			document.Load(stDescriptionFile);
			XmlNode general = document.SelectSingleNode(XmlNames.RootElem + "/" + XmlNames.General)
				?? throw new InvalidDataException(stDescriptionFile + ": no " + XmlNames.RootElem + "/" + XmlNames.General);
			// The name is required and also serves as the type name. Company and version default
			// to empty strings.
			TypeName = Name = general[XmlNames.Name]?.InnerText ?? throw new InvalidDataException(stDescriptionFile + ": no " + XmlNames.Name);
			Company = general[XmlNames.Company]?.InnerText ?? string.Empty;
			Version = general[XmlNames.Version]?.InnerText ?? string.Empty;
			Source = source;
		}

		public string TypeName { get; }

		public string Name { get; }

		public string Company { get; }

		public string Version { get; }

		/// <summary>A control comes from no library.</summary>
		public string InstallationLibrary => string.Empty;

		public string[] AdditionalLibraries => new string[0];

		public IRepositorySource Source { get; }

		public string[] SubElementTypes => new string[0];

		public string SubElementMember => null;

		public Icon[] SmallIcons => new Icon[0];

		public IVisualElementInputInformation[] AvailableInputs => new IVisualElementInputInformation[0];

		/// <summary>The controls installed in the source.</summary>
		internal static IVisualElementIdentification[] InstalledIn(IRepositorySource source)
		{
			string stFolder = Path.Combine(source.RootFolder, VisualElementRepository.Html5ControlsFolder);
			// A source without the folder has no controls, and this is not treated as an error.
			if (!Directory.Exists(stFolder))
				return new IVisualElementIdentification[0];
			// Every matching file at any depth becomes one control. One unreadable or incomplete
			// description file therefore makes the whole call throw instead of being skipped.
			return System.Array.ConvertAll(Directory.GetFiles(stFolder, "*" + DescriptionFileExtension, SearchOption.AllDirectories),
				f => (IVisualElementIdentification)new Html5VisualElementIdentification(f, source));
		}
	}
}
