/*
 * Looks up this plug-in's localized texts by key from the embedded Strings resources, creating the
 * ResourceManager on first use.
 */
using System.Globalization;
using System.Resources;

namespace _3S.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// The texts of this plug-in, from Strings.resx.
	/// </summary>
	internal class Strings
	{
		private static ResourceManager s_resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (s_resourceMan == null)
				{
					// The base name must match the embedded resource's name, or the first lookup
					// throws a MissingManifestResourceException.
					s_resourceMan = new ResourceManager("_3S.ElreVia.TrendRecordingObjects.Strings", typeof(Strings).Assembly);
				}
				return s_resourceMan;
			}
		}

		/// <summary>
		/// Null by default, in which case each lookup uses the current UI culture.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		internal static string TrendRecordingObjectName
		{
			// A key missing from the resources yields null rather than an exception.
			get { return ResourceManager.GetString("TrendRecordingObjectName", Culture); }
		}

		internal static string TrendRecordingObjectDescription
		{
			get { return ResourceManager.GetString("TrendRecordingObjectDescription", Culture); }
		}

		internal static string TrendRecordingDescriptionDownload_SyncProviderName
		{
			get { return ResourceManager.GetString("TrendRecordingDescriptionDownload_SyncProviderName", Culture); }
		}

		internal static string DownloadTrendConfigurationDescription_SyncFileDescription
		{
			get { return ResourceManager.GetString("DownloadTrendConfigurationDescription_SyncFileDescription", Culture); }
		}

		internal static string DownloadTrendStorage_SyncFileDescription
		{
			get { return ResourceManager.GetString("DownloadTrendStorage_SyncFileDescription", Culture); }
		}
	}
}
