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
	/// it, the global CURRENTVISU variable; then the before-compile model of VisualManagerObject.UsedVariables.cs.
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
				// The functions that open the dialogs are generated for dialogs of the project's own (the library's
				// dialogs have theirs), where the settings hold the function's guid.
				if (IsOwnDialog(_viewSettings.ChangePasswordDialog, "VisuUserManagement.VUM_ChangePassword", _viewSettings.GuidShowChangePasswordDialogFunction))
					CreateShowChangePasswordDialogFunction(lmmixture, _viewSettings.ChangePasswordDialog, _viewSettings.GuidShowChangePasswordDialogFunction);
				if (IsOwnDialog(_viewSettings.ChangeConfigDialog, "VisuUserManagement.VUM_UserManagement", _viewSettings.GuidShowChangeConfigDialogFunction))
					CreateShowChangeConfigDialogFunction(lmmixture, _viewSettings.ChangeConfigDialog, _viewSettings.GuidShowChangeConfigDialogFunction);
				if (IsCurrentVisuVariableActivated)
					Add_CURRENTVISU_SimulatingGVL(lmmixture);
				// Then the before-compile model (VisualManagerObject.UsedVariables.cs): the registrations of the visualizations, the
				// checks that count their variables and the GVLs around them; no visualization profile names the id of
				// the one the code needs, so it is 0.
				FillBeforeCompileLanguageModel(lmmixture, idents, 0, VisualModeUtilities.IsVisualizationUsedInInternalMode(_metaObject));
				// What the helpers built into the helper's language model (the static elements' drawing commands) goes in too.
				foreach (System.Xml.Linq.XElement entry in System.Xml.Linq.XElement.Parse(lmh.LanguageModel.ToXml()).Elements())
					entry.WriteTo(xmlWriter);
				xmlWriter.WriteEndElement();
			}
			return writer.ToString();
		}

		private static bool IsOwnDialog(string stDialog, string stLibraryDialog, Guid gdShowFunction) =>
			!string.IsNullOrEmpty(stDialog) && stDialog != stLibraryDialog && gdShowFunction != Guid.Empty;

		/// <summary>The manager holds no text that Find and Replace searches.</summary>
		public SearchableTextBlock[] GetSearchableTextBlocks() => new SearchableTextBlock[0];

		public void Replace(long nPosition, int nLength, string stReplacement)
		{
		}
	}
}
