using System;
using System.Drawing.Imaging;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The image formats the target visualization of the device a visual manager is below can show, from the device's
	/// target settings: whether it draws SVG itself (fully, or SVG Tiny 1.2 only), the format an SVG it cannot draw is
	/// rasterized to, the bit counts of bitmaps it shows and the formats ('|'-separated, such as "*.jpg|*.gif") it
	/// cannot show, which are converted to the replacement format.
	/// </summary>
	internal class TargetVisualizationImageFormats
	{
		internal const string TARGET_NATIVE_SVG_SUPPORT = "visualization\\targetvisu\\native_svg_support";
		internal const string TARGET_FULL_SVG_SUPPORT = "visualization\\targetvisu\\full_svg_support";
		internal const string TARGET_SVG_REPLACEMENT_FORMAT = "visualization\\targetvisu\\svg_replacement_format";
		internal const string TARGET_SUPPORTED_BMP_BITCOUNTS = "visualization\\targetvisu\\supported_bmp_bitcounts";
		internal const string TARGET_IMAGE_FORMATS_TO_CONVERT = "visualization\\targetvisu\\image_formats_to_convert";
		internal const string TARGET_IMAGE_REPLACEMENT_FORMAT = "visualization\\targetvisu\\image_replacement_format";

		private const string DefaultReplacementExtension = "png";

		internal TargetVisualizationImageFormats(IMetaObject visuMgrMetaObject)
		{
			var deviceIdentification = Utilities.GetParentDeviceIdentification(visuMgrMetaObject.ProjectHandle, visuMgrMetaObject.ObjectGuid);
			ITargetSettings targetSettings = deviceIdentification != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification) : null;
			if (targetSettings != null)
			{
				NativeSVGSupport = targetSettings.GetBoolValue(TARGET_NATIVE_SVG_SUPPORT, false);
				FullSVGSupport = targetSettings.GetBoolValue(TARGET_FULL_SVG_SUPPORT, false);
				SVGReplacementExtension = Extension(targetSettings.GetStringValue(TARGET_SVG_REPLACEMENT_FORMAT, null));
				SupportedBMPBitCounts = targetSettings.GetStringValue(TARGET_SUPPORTED_BMP_BITCOUNTS, string.Empty);
				ImageFormatsToConvert = targetSettings.GetStringValue(TARGET_IMAGE_FORMATS_TO_CONVERT, string.Empty);
				ImageReplacementExtension = Extension(targetSettings.GetStringValue(TARGET_IMAGE_REPLACEMENT_FORMAT, null));
			}
			else
			{
				SVGReplacementExtension = DefaultReplacementExtension;
				SupportedBMPBitCounts = string.Empty;
				ImageFormatsToConvert = string.Empty;
				ImageReplacementExtension = DefaultReplacementExtension;
			}
		}

		internal bool NativeSVGSupport { get; }

		internal bool FullSVGSupport { get; }

		/// <summary>The extension (without '.') of the files an SVG is rasterized to.</summary>
		internal string SVGReplacementExtension { get; }

		internal ImageFormat SVGReplacementFormat => Format(SVGReplacementExtension);

		/// <summary>The bit counts ('|'-separated, such as "8|24") of the bitmaps the target shows; empty: any.</summary>
		internal string SupportedBMPBitCounts { get; }

		/// <summary>The formats ('|'-separated; an entry may have the form name*.ext) converted for the target.</summary>
		internal string ImageFormatsToConvert { get; }

		/// <summary>The extension (without '.') of the files a converted image is written to.</summary>
		internal string ImageReplacementExtension { get; }

		internal ImageFormat ImageReplacementFormat => Format(ImageReplacementExtension);

		private static string Extension(string stFormat) =>
			string.IsNullOrEmpty(stFormat) ? DefaultReplacementExtension : stFormat.TrimStart('*', '.').ToLowerInvariant();

		private static ImageFormat Format(string stExtension)
		{
			switch (stExtension)
			{
				case "bmp":
					return ImageFormat.Bmp;
				case "jpg":
				case "jpeg":
					return ImageFormat.Jpeg;
				case "gif":
					return ImageFormat.Gif;
				default:
					return ImageFormat.Png;
			}
		}
	}
}
