using System;
using System.Xml.Linq;
using System.Collections;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.DeviceObject;
using FenveZa.Comms.Discovery;

namespace FenveZa.MachineControlStudio.NetworkScanner
{	
	/// <summary>
	/// Convenience class for managing the NetwerkScanner options
	/// </summary>
	public static class NetworkScannerOptionsHelper
	{
		const String UserOptionsSubKey = "{6C6439A4-07F0-4515-97AC-B87346B08ACF}";

		static String NEW_PROJECT_LOCATIONS = "NewProjectLocations";

		static String SUB_KEY = "{A45C4DEC-304A-491c-BB07-0413896AA152}";

		const String NetworkScannerSettingsName = "NetworkScannerSettings";
		
		/// <summary>
		/// Gets or sets the NetworkScannerSettings option
		/// </summary>
		/// <value>
		/// The NetworkScannerSettings option value
		/// </value>
		public static DiscoverySettings NetworkScannerSettings
		{
			get
			{
				// Settings are kept as an XML string; when none are stored, defaults are built
				// instead of failing.
				if (OptionKey.HasValue(NetworkScannerSettingsName, typeof(string)))
					return DiscoverySettings.LoadFromXml(XElement.Parse((string)OptionKey[NetworkScannerSettingsName]));
				else
					return DiscoverySettings.LoadDefaults(null);
			}
			set
			{
				// Writes the XML text, so a null value throws rather than clearing the option.
				OptionKey[NetworkScannerSettingsName] = value.SaveToXml().ToString();
			}
		}

		/// <summary>
		/// Gets a hash code to enable the programmer to check if the settings have been updated
		/// </summary>
		public static int NetworkScannerSettingsHash
		{
			get
			{
				if (NetworkScannerSettings != null)
				{
					// Each read of NetworkScannerSettings parses the stored XML again, so this
					// builds a fresh copy rather than reusing the instance checked above.
					XElement xml = NetworkScannerSettings.SaveToXml();
					if (xml != null)
					{
						string sXml = xml.ToString();
						// String.GetHashCode is not stable across processes, so compare this value
						// only within one run; -1 means no usable settings.
						if (!String.IsNullOrEmpty(sXml))
							return sXml.GetHashCode();
					}
				}
				return -1;
			}	// NetworkScannerSettingsHash
		}


		static IOptionKey OptionKey
		{
			get
			{
				// Resolves the user option key on every access, creating the sub key on first use.
				return SystemInstances.OptionStorage.GetRootKey(OptionRoot.USER).CreateSubKey(UserOptionsSubKey);
			}
		}		

		public static ArrayList NewProjectLocations
		{
			get
			{
				// Stores an empty list on first read, so callers never get null.
				if (!OptionKey2.HasValue(NEW_PROJECT_LOCATIONS, typeof(ArrayList)))
					OptionKey2[NEW_PROJECT_LOCATIONS] = new ArrayList();

				// The list object itself is returned, so callers edit it in place.
				return (ArrayList)OptionKey2[NEW_PROJECT_LOCATIONS];
			}
		}

		public static IOptionKey OptionKey2
		{
			get
			{
				return SystemInstances.OptionStorage.GetRootKey(OptionRoot.USER).CreateSubKey(SUB_KEY);
			}
		}		
	}	// NetworkScannerOptionsHelper
}	// FenveZa.MachineControlStudio.NetworkScanner
