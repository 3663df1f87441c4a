/*
 * Reads and writes the dialog's settings under one global option subkey: the last active device's
 * name and address as plain strings, and the gateway size as a string made by the Size type
 * converter. Every property goes through OptionKey, which calls CreateSubKey on the global root
 * key on each access. A value that is missing, or not stored as a string, reads back as an empty
 * string or Size.Empty.
 */
namespace FenveZa.Devices.Editors
{
	using _3S.ElreVia.Core.Options;
	using _3S.ElreVia.Core; // SystemInstances is a class of this namespace
	using System.ComponentModel;
	using System.Drawing;

	/// <summary>
	/// OptionsHelper
	/// </summary>
	internal abstract class OptionsHelper
	{
		/// <summary>
		/// Field GATEWAY_SIZE
		/// </summary>
		private static readonly string GATEWAY_SIZE = "GatewaySize";

		/// <summary>
		/// Field LAST_ACTIVE_DEVICE_NAME
		/// </summary>
		private static readonly string LAST_ACTIVE_DEVICE_NAME = "LastActiveDeviceName";
		/// <summary>
		/// Option value name for the last active device address, stored and read the same way as
		/// the device name.
		/// </summary>
		private static readonly string LAST_ACTIVE_DEVICE_ADDRESS = "LastActiveDeviceAddress";

		/// <summary>
		/// Field SUB_KEY
		/// </summary>
		private static readonly string SUB_KEY = "{7317CCB9-0F5F-4100-A108-9C6B2BE560B4}";
		
		/// <summary>
		/// Field SIZE_CONVERTER
		/// </summary>
		private static readonly TypeConverter SIZE_CONVERTER = TypeDescriptor.GetConverter(typeof(Size));

		/// <summary>
		/// Gets or sets LastActiveDeviceName
		/// </summary>
		public static string LastActiveDeviceName
		{
			get
			{
				// HasValue checks both presence and string type, so a value stored as another type
				// reads as empty.
				if (OptionsHelper.OptionKey.HasValue(OptionsHelper.LAST_ACTIVE_DEVICE_NAME, typeof(string)))
				{
					return (string)OptionsHelper.OptionKey[OptionsHelper.LAST_ACTIVE_DEVICE_NAME];
				}

				return string.Empty;
			}
			set
			{
				OptionsHelper.OptionKey[OptionsHelper.LAST_ACTIVE_DEVICE_NAME] = value;
			}
		}

		public static string LastActiveDeviceAddress
		{
			get
			{
				if (OptionKey.HasValue(LAST_ACTIVE_DEVICE_ADDRESS, typeof(string)))
				{
					return (string)OptionKey[LAST_ACTIVE_DEVICE_ADDRESS];
				}

				return string.Empty;
			}
			set
			{
				OptionKey[LAST_ACTIVE_DEVICE_ADDRESS] = value;
			}
		}

		/// <summary>
		/// Gets or sets GatewaySize
		/// </summary>
		public static Size GatewaySize
		{
			get
			{
				Size size = Size.Empty;
				if (OptionsHelper.OptionKey.HasValue(OptionsHelper.GATEWAY_SIZE, typeof(string)))
				{
					// The stored text is parsed with the invariant culture, matching the setter,
					// so the value does not depend on the current locale; a null result leaves
					// Size.Empty.
					object convertedValue = OptionsHelper.SIZE_CONVERTER.ConvertFromInvariantString((string)OptionsHelper.OptionKey[OptionsHelper.GATEWAY_SIZE]);
					if (convertedValue != null)
					{
						size = (Size)convertedValue;
					}
				}

				return size;
			}
			set
			{
				OptionsHelper.OptionKey[OptionsHelper.GATEWAY_SIZE] = OptionsHelper.SIZE_CONVERTER.ConvertToInvariantString(value);
			}
		}

		/// <summary>
		/// Gets OptionKey
		/// </summary>
		private static IOptionKey OptionKey
		{
			get
			{
				return SystemInstances.OptionStorage.GetRootKey(OptionRoot.Global).CreateSubKey(OptionsHelper.SUB_KEY);
			}
		}
	}
}
