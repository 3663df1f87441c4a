using System;
using System.Xml;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms;
using FenveZa.CommsServer;
using FenveZa.Elrevia.Comms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Comms.DupMessages;

namespace FenveZa.ElreVia.Comms.Firmware
{
	/// <summary>
	/// A helper class for checking, parsing and getting firmware versions.
	/// </summary>
	[TypeGuid("46D20A3C-7D4C-4C5F-8FC5-4C2DE80D057E"), SystemInterface("FenveZa.ElreVia.Comms.Firmware.ICTFirmwareHelper")]
	class FirmwareHelper : ICTFirmwareHelper
	{
		/// <summary>
		/// Both minimums are held as three-part versions, so Revision is -1; comparisons against
		/// four-part versions treat the missing part as lower than any present one.
		/// </summary>
		static internal Version MinMciFirmware = new Version("1.5.1");//The minimum version required by the MCi code

		static internal Version MinMciDdf = new Version("1.2.1");//The minimum version required by the MCi code

		/// <summary>
		/// Sentinel meaning "no minimum declared"; any parsed version with a part above zero
		/// compares greater, which is how TryGetRequiredVersion tells a real entry from none.
		/// </summary>
		static internal Version NoVersion = new Version(0,0,0);

		/// <summary>
		/// The ElreVia application interpreter instance pulled from core helper, performed in a delay-init pattern to avoid instancing prematurely
		/// </summary>
		internal static ICTDeviceInterpreter Interpreter
		{
			get
			{
				// Resolved on every access rather than cached, so no interpreter instance is
				// created before the first caller needs one.
				return MachineControlStudio.Common.Helpers.CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();
			}
		}

		/// <summary>
		/// Retrieves a firmware version object from the specified device if online, or null if offline.
		/// </summary>
		/// <param name="device">Device to check.</param>
		/// <exception cref="ArgumentNullException">device is null.</exception>
		/// <returns>Object representing the current version on an online device; else null.</returns>
		internal static IDeviceVersion GetOnlineFirmwareVersion(IDeviceObject device)
		{
			//the product/deriv/module values are not needed here
			int product, deriv, module;
			// The out values are discarded; callers needing product, derivative or module must use
			// the four-argument overload.
			return GetOnlineFirmwareVersion(device, out product, out deriv, out module);
		}

		/// <summary>
		/// Retrieves a firmware version object from the specified device if online, or null if offline.
		/// </summary>
		/// <param name="device">Device to check.</param>
		/// <param name="product">The product byte read from the target, undefined on unsuccessful communication.</param>
		/// <param name="deriv">The derivative byte read from the target, undefined on unsuccessful communication.</param>
		/// <param name="module">The module byte read from the target, undefined on unsuccessful communication.</param>
		/// <exception cref="ArgumentNullException">device is null.</exception>
		/// <returns>Object representing the current version on an online device; else null.</returns>
		internal static IDeviceVersion GetOnlineFirmwareVersion(IDeviceObject device, out int product, out int deriv, out int module)
		{
			// Out parameters are set to -1 before any check, so they hold -1 whenever null is
			// returned or an exception is thrown.
			product = deriv = module = -1;

			if (device == null)
				throw new ArgumentNullException("device");

			//only devices with a CT device address can be queried
			ICTDeviceAddress address = device.CommunicationSettings.Address as ICTDeviceAddress;
			// A device using any other address type is treated as offline and yields null, not an
			// error.
			if(address==null)
				return null;

			return ReadTargetVersion(address, out product, out deriv, out module);
		}

		/// <summary>
		/// Reads the firmware version on an online target. One-stop shop for sending a downloadable fw check.
		/// </summary>
		/// <param name="address">Address object for target to read</param>
		/// <returns>IDeviceVersion instance for the firmware version on a successful read; else null.</returns>
		internal static IDeviceVersion ReadTargetVersion(ICTDeviceAddress address)
		{
			//the product/deriv/module values are not needed here
			int product, deriv, module;
			// Same read as the four-argument overload with the identification bytes dropped.
			return ReadTargetVersion(address, out product, out deriv, out module);
		}

		/// <summary>
		/// Reads the firmware version on an online target. One-stop shop for sending a downloadable fw check.
		/// </summary>
		/// <param name="address">Address object for target to read</param>
		/// <param name="product">The product byte read from the target, undefined on unsuccessful communication.</param>
		/// <param name="deriv">The derivative byte read from the target, undefined on unsuccessful communication.</param>
		/// <param name="module">The module byte read from the target, undefined on unsuccessful communication.</param>
		/// <returns>IDeviceVersion instance for the firmware version on a successful read; else null.</returns>
		internal static IDeviceVersion ReadTargetVersion(ICTDeviceAddress address, out int product, out int deriv, out int module)
		{
			product = deriv = module = -1;

			// The polling connection is disposed on every path, including the early return with a
			// parsed version.
			using (var connection = CommsHelper.NewPollingCommsUser(address.CreateCommsProtocol(), 0, 0))
			{
				//send a request for the ECMP firmware version in ASCII format (human-readable)
				connection.Identify(address.CreateCommsAddress(), new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.PHYS_FIRMWARE_VERSION));
				object response;
				var rspValue = CommsHelper.WaitForResponse(connection, out response);
				// Any status other than RSP_OK, or a response of an unexpected type, falls through
				// to null and leaves the out values at -1.
				if (rspValue == T_RESPONSE_STATUS.RSP_OK)
				{
					ECMPIdentifyResponse idRsp = response as ECMPIdentifyResponse;
					if (idRsp != null)
					{
						//capture additional data as out parameters
						product = idRsp.ProductType;
						deriv = idRsp.DriveDerivative;
						module = idRsp.OptionID;

						// Product, derivative and module are assigned before parsing, so they stay
						// set even if parsing the attribute data throws.
						return DeviceVersion.ParseVersionSummary(idRsp.AttributeData);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Checks a device for a MinimumVersion entry in its device.json identification data, used to check for the minimum supported version of firmware required for ST/FBD/LD Elrevia apps to function.
		/// If no entry is found, NoVersion is returned.
		/// </summary>
		/// <param name="device">The device object containing loaded device identification to test.</param>
		/// <returns>A Version instance containing the retrieved MinFirmware value, or NoVersion if none is found.</returns>
		internal static Version GetMinimumFirmwareVersion(IDeviceObject device)
		{
			//load the CTDeviceIdentification data
			XmlDocument IdentificationFile = null;
			// The returned identification document is not used further; only the element is
			// searched.
			XmlElement CTDeviceIdentification = Interpreter.GetCustomDeviceDataElement(device, out IdentificationFile);

			if (CTDeviceIdentification != null)
			{
				// A missing CTDeviceIdentification node, MinFirmware node or unparsable text all
				// end in NoVersion, so callers cannot tell them apart.
				XmlNode CTProgramImageVersion = CTDeviceIdentification.SelectSingleNode("descendant::CTDeviceIdentification");
				if (CTProgramImageVersion != null)
				{
					XmlElement MinFirmware = (XmlElement)CTProgramImageVersion.SelectSingleNode("descendant::MinFirmware");
					if (MinFirmware != null)
					{
						Version reqVersion;
						// TryParse accepts two to four dotted parts; "1.5" parses with Build and
						// Revision of -1.
						if(Version.TryParse(MinFirmware.InnerText, out reqVersion))
						{
							return reqVersion;
						}
					}
				}
			}

			//no valid entry
			return NoVersion;
		}

		#region ICTFirmwareHelper Members

		/// <summary>
		/// Retrieves a firmware version object from the specified device if online, or null if offline via the public service exposure.
		/// </summary>
		/// <param name="device">Device to check.</param>
		/// <exception cref="ArgumentNullException">device is null.</exception>
		/// <returns>Object representing the current version on an online device; else null.</returns>
		public IDeviceVersion QueryConnectedFirmwareVersion(IDeviceObject device)
		{
			// Throws ArgumentNullException for a null device, through GetOnlineFirmwareVersion.
			return GetOnlineFirmwareVersion(device);
		}

		#endregion
	}
}
