using System;
using System.IO;
using System.Linq;
using System.Xml;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The visual manager's language model, which the host asks for before the compile, written from the generating
	/// members that VisualManagerObject.cs holds: the settings and start-visualization POUs of the target and web
	/// visualizations, the change-password and user-configuration dialog functions and, where the settings ask for
	/// it, the global CURRENTVISU variable.
	/// </summary>
	public partial class VisualManagerObject
	{
		public string GetLanguageModel()
		{
			StringWriter writer = new StringWriter();
			XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true };
			using (XmlWriter xmlWriter = XmlWriter.Create(writer, settings))
			{
				xmlWriter.WriteStartElement("language-model");
				xmlWriter.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());
				LanguageModelHelper lmh = new LanguageModelHelper(APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder(), Utilities.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid), _metaObject.ObjectGuid, _metaObject.ProjectHandle);
				LanguageModelMixture lmmixture = new LanguageModelMixture(xmlWriter, lmh);
				ClientsCollection clients = new ClientsCollection(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();

				GenerateTargetAndWebVisuPous(lmmixture, clients.GetTargetVisus(), clients.GetWebVisus().Count > 0, idents, false,
					clients.GetRemoteTargetVisus().FirstOrDefault(), null, false, clients);
				CreateShowChangePasswordDialogFunction(lmmixture, "VisuUserManagement.VisuDialogs.ChangePassword", _guidChangePasswordDialog);
				CreateShowChangeConfigDialogFunction(lmmixture, "VisuUserManagement.VisuDialogs.UserManagement", _guidChangeConfigDialog);
				if (IsCurrentVisuVariableActivated)
					Add_CURRENTVISU_SimulatingGVL(lmmixture);
				xmlWriter.WriteEndElement();
			}
			return writer.ToString();
		}

		/// <summary>The manager holds no text that Find and Replace searches.</summary>
		public SearchableTextBlock[] GetSearchableTextBlocks() => new SearchableTextBlock[0];

		public void Replace(long nPosition, int nLength, string stReplacement)
		{
		}
	}
}
