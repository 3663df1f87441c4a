using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The files that extend the web visualization of a visual manager's application: the files of each HTML5 control
	/// that the application's visualizations (those in the build) use, as the repository has the control installed (the
	/// files of its folder "Html5Controls/&lt;name&gt;" in its source, but its description).
	/// </summary>
	internal class WebvisuExtensionsDownload
	{
		private const string Html5ControlsFolder = "Html5Controls";
		private const string DescriptionFileExtension = ".html5control.xml";

		private readonly VisualManagerObject _vmo;

		internal WebvisuExtensionsDownload(VisualManagerObject vmo, Lazy<NamespacesSearcher> namespacesSearcher)
		{
			// The controls are found in the repository by their elements' type names, so the namespaces of the
			// libraries are not searched.
			_vmo = vmo;
		}

		/// <summary>
		/// The files of the HTML5 controls used, each control once; each file is also added to the download's memory
		/// files under its name in the download.
		/// </summary>
		internal IEnumerable<WebvisuDownloadFile> CollectExtensions(List<MemoryDataFile> memoryDataFiles)
		{
			var extensions = new List<WebvisuDownloadFile>();
			foreach (IHtml5VisualElementIdentification control in UsedHtml5Controls())
			{
				string stFolder = Path.Combine(control.Source.RootFolder, Html5ControlsFolder, control.TypeName);
				if (!Directory.Exists(stFolder))
					continue;
				foreach (string stFile in Directory.GetFiles(stFolder).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
				{
					string stOriginalFileName = Path.GetFileName(stFile);
					if (stOriginalFileName.EndsWith(DescriptionFileExtension, StringComparison.OrdinalIgnoreCase))
						continue;
					var extension = new Html5Control(control, stOriginalFileName, control.TypeName + "_" + stOriginalFileName, File.ReadAllBytes(stFile));
					extensions.Add(extension);
					memoryDataFiles.Add(new MemoryDataFile(extension.FileName, extension.FileContent));
				}
			}
			return extensions;
		}

		/// <summary>The installed HTML5 controls of the elements of the application's visualizations, in the order first used.</summary>
		private IEnumerable<IHtml5VisualElementIdentification> UsedHtml5Controls()
		{
			var controls = new List<IHtml5VisualElementIdentification>();
			var typeNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			int nProjectHandle = _vmo.MetaObject.ProjectHandle;
			Guid gdApplication = _vmo.MetaObject.ParentObjectGuid;
			foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
				if (!typeof(IVisualObject).IsAssignableFrom(mos.ObjectType) || Utilities.IsExcludedFromBuild(mos)
					|| Utilities.GetApplicationGuid(nProjectHandle, gd) != gdApplication)
					continue;
				var flat = new FlatVisualElementWrapper();
				flat.Initialize(((IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gd).Object).VisualElemList);
				foreach (IVisualElem elem in flat)
				{
					if (string.IsNullOrEmpty(elem.TypeName) || !typeNames.Add(elem.TypeName))
						continue;
					if (APEnvironment.VisualElementRepository?.FindInstalledElement(elem.TypeName) is IHtml5VisualElementIdentification control)
						controls.Add(control);
				}
			}
			return controls;
		}
	}
}
