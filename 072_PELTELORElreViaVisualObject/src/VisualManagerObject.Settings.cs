using System;
using System.Text;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// What the manager's generation (VisualManagerObject.cs) reads of the manager, written from its callers: the
	/// names and guids of the POUs it generates, its stored settings, and what the target allows.
	/// </summary>
	public partial class VisualManagerObject
	{
		/// <summary>
		/// The target's visualization properties (what it can draw), which the host hands in with the device; none
		/// here, so the target's features count as missing.
		/// </summary>
		private IVisualizationTargetProperties2 _targetProperties;

		/// <summary>The manager's font settings (set in its editor, which is not in the repository); none: defaults.</summary>
		private IVisualManagerFontSettings _fontSettings;

		/// <summary>The fonts per language (set in the manager's editor, which is not in the repository); none: defaults.</summary>
		private FontsConfiguration _FontsConfig;

		private class FontsConfiguration
		{
			internal ISingleLanguageFont[] Configuration { get; set; }
		}

		internal VisualManagerViewSettings _ViewSettings => _viewSettings;

		private Guid _guidVisuGVL0_or_CURRENTVISU_SimulatingGVL => CreatePouGuid("__VisuGVL0");

		/// <summary>The same guid for the same POU of this manager in every build.</summary>
		private Guid CreatePouGuid(string stPouName) =>
			GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid, _metaObject.ObjectGuid, stPouName, GuidHelper.UUIDVersion.FifthVersion);

		/// <summary>The pragma that reports the generated code's messages at the manager.</summary>
		private string MessageGuidPragma => Utilities.GetMessageGuidPragma(_metaObject.ObjectGuid);

		/// <summary>The name of the application the manager is below.</summary>
		internal string ApplicationName => APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid).Name;

		/// <summary>The manager's name as a part of POU names: characters an identifier may not hold become '_'.</summary>
		private string GetPOUName()
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in _metaObject.Name)
				sb.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
			return sb.ToString();
		}

		private VisuSettingsHelper CreateSettingsHelper() => new VisuSettingsHelper();

		private GenericFbDescription CreateVisuSettingsPou() => new GenericFbDescription(CreatePouGuid("__VisuSettings"));

		private GenericFbDescription CreateStartVisuInitPou() => new GenericFbDescription(CreatePouGuid("__StartVisu_Init"));

		/// <summary>Whether the target draws each element with or without anti-aliasing of its own.</summary>
		private bool IsAntialiasingPerSingleVisuElementPossible() =>
			(_targetProperties?.AvailableTargetConstraints as IAvailableTargetConstraintsProvider9)?.TargetvisualizationAntialiasingPerSingleElement ?? false;

		/// <summary>Whether the target draws with real (not integer) paint commands.</summary>
		private bool CheckSupportOfRealPaintCommands() =>
			(_targetProperties?.AvailableTargetConstraints as IAvailableTargetConstraintsProvider8)?.SupportRealPaintCommands ?? false;

		public IVisualManagerFontSettings FontSettings => _fontSettings;

		/// <summary>The application the manager is below.</summary>
		internal Guid ApplicationGuid => Utilities.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid);

		/// <summary>Whether the download transfers the visualization's files to the PLC (a stored setting of the manager).</summary>
		internal bool TransferFilesToPlc => _viewSettings.TransferFilesToPlc;

		/// <summary>The device the manager is below (through its application); null where there is none.</summary>
		internal IMetaObjectStub GetOwningDevice()
		{
			Guid gdParent = _metaObject.ParentObjectGuid;
			while (gdParent != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(_metaObject.ProjectHandle, gdParent))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, gdParent);
				if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
					return mos;
				gdParent = mos.ParentObjectGuid;
			}
			return null;
		}

		/// <summary>
		/// The visualization's files for a download, written into the folder as the runtime would keep them (images,
		/// text lists, fonts, the user file; see VisuDownloadBase).
		/// </summary>
		public bool CreateVisualizationFiles(string stFolder, bool bForDownload)
		{
			using (var download = new FolderVisuDownload(this, stFolder))
				download.Download();
			return true;
		}

		/// <summary>The manager's font download settings (set in its editor, which is not in the repository); none: no font is downloaded.</summary>
		private FontSettings.FontDownloadConfiguration _fontDownloadConfig;

		internal FontSettings.FontDownloadConfiguration FontDownloadConfig => _fontDownloadConfig;
	}
}
