using System;
using System.Drawing;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The visualization's target settings of the device an object (the visual manager) is below, written from its
	/// callers: the display size that the device fixes.
	/// </summary>
	internal class VisualizationTargetsettings
	{
		internal const string TARGET_DISPLAY_WIDTH = "visualization\\targetvisu\\display_width";
		internal const string TARGET_DISPLAY_HEIGHT = "visualization\\targetvisu\\display_height";

		private readonly IMetaObject _metaObject;

		internal VisualizationTargetsettings(IMetaObject metaObject)
		{
			_metaObject = metaObject;
		}

		/// <summary>The display size the device's target settings give; empty where they fix none.</summary>
		internal Size TargetDisplaySize
		{
			get
			{
				var deviceIdentification = Utilities.GetParentDeviceIdentification(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				var targetSettings = deviceIdentification != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification) : null;
				if (targetSettings == null)
					return Size.Empty;
				int nWidth = targetSettings.GetIntValue(TARGET_DISPLAY_WIDTH, 0);
				int nHeight = targetSettings.GetIntValue(TARGET_DISPLAY_HEIGHT, 0);
				return nWidth > 0 && nHeight > 0 ? new Size(nWidth, nHeight) : Size.Empty;
			}
		}

		private readonly IDeviceIdentification _deviceIdentification;

		/// <summary>The target settings of the device itself.</summary>
		internal VisualizationTargetsettings(IDeviceIdentification deviceIdentification)
		{
			_deviceIdentification = deviceIdentification;
		}

		/// <summary>The byte order of the device's data: swapped where its target settings name the Motorola byte order.</summary>
		internal ByteOrder ByteOrderDevice
		{
			get
			{
				var deviceIdentification = _deviceIdentification ?? Utilities.GetParentDeviceIdentification(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				var targetSettings = deviceIdentification != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification) : null;
				return targetSettings != null && targetSettings.GetBoolValue(CGConstants.TRG_MOTOROLABYTEORDER, false) ? ByteOrder.SwappedBytes : default(ByteOrder);
			}
		}

		internal const string TARGET_FONT_DOWNLOAD_TYPE = "visualization\\targetvisu\\font_download_type";
		internal const string TARGET_FONT_DOWNLOAD_CREATOR = "visualization\\targetvisu\\font_download_creator";

		private ITargetSettings DeviceTargetSettings
		{
			get
			{
				var deviceIdentification = _deviceIdentification ?? Utilities.GetParentDeviceIdentification(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				return deviceIdentification != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification) : null;
			}
		}

		/// <summary>What the target is sent of the fonts (a <see cref="FontSettings.FontDownloadType"/>); 0 where its settings say nothing.</summary>
		internal int FontDownloadtype => DeviceTargetSettings?.GetIntValue(TARGET_FONT_DOWNLOAD_TYPE, 0) ?? 0;

		/// <summary>The type guid of the creator of the target's font files; the empty guid where its settings name none.</summary>
		internal string FontDownloadCreatorGuid => DeviceTargetSettings?.GetStringValue(TARGET_FONT_DOWNLOAD_CREATOR, null) ?? Guid.Empty.ToString();

		/// <summary>The version of the device's runtime (the device's version); 0.0 where it has none.</summary>
		internal Version RuntimeVersion
		{
			get
			{
				var deviceIdentification = _deviceIdentification ?? Utilities.GetParentDeviceIdentification(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				Version version;
				return deviceIdentification != null && Version.TryParse(deviceIdentification.Version, out version) ? version : new Version(0, 0);
			}
		}
	}
}
