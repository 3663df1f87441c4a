/*
 * Reads, writes and removes string and integer settings on an online device by sending tagged
 * settings services. Each static method rejects a blank component or key, then builds a request
 * with a complex tag holding ASCII component and key data tags, plus a value tag for writes. It
 * executes the request and scans the reply for the matching response tag, whose first ushort is a
 * status code. The instance methods take the component and key from a ConfigItem and use the
 * device given to the constructor. The small abstract classes at the end hold the protocol numbers
 * used to build requests and match replies.
 */
using System;
using System.Text;
using _3S.ElreVia.Core.Online;

namespace ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper
{
	public class ConfigHandler
	{
		/// <summary>
		/// Device that every instance method sends its services to; it is set once in the
		/// constructor.
		/// </summary>
		private readonly IOnlineDevice5 _device;

		public ConfigHandler(IOnlineDevice5 device)
		{
			_device = device;
		}

		public string readValue(ConfigItem configItem)
		{
			var stComponent = configItem.ComponentKey;
			var stItem = configItem.ItemKey;
			return ReadConfigString(_device, stComponent, stItem);
		}

		public int readIntValue(ConfigItem configItem)
		{
			var stComponent = configItem.ComponentKey;
			var stItem = configItem.ItemKey;
			return ReadConfigInt(_device, stComponent, stItem);
		}

		/// <summary>
		/// A null value removes the key instead of writing it, so writeValue(item, null) acts like
		/// Delete.
		/// </summary>
		public void writeValue(ConfigItem configItem, string value)
		{
			var stComponent = configItem.ComponentKey;
			var stItem = configItem.ItemKey;
			if (value != null)
			{
				WriteConfigString(_device, stComponent, stItem, value);
			}
			else
			{
				RemoveConfigString(_device, stComponent, stItem);
			}
		}

		public void Delete(ConfigItem configItem)
		{
			var stComponent = configItem.ComponentKey;
			var stItem = configItem.ItemKey;
			RemoveConfigString(_device, stComponent, stItem);
		}

		/// <summary>
		/// Returns the stored text on ERR_OK and null on ERR_FAILED. Any other status throws
		/// OnlineManager2Exception carrying the status code. So does a reply with another group or
		/// command, or a reply without the response tag.
		/// </summary>
		public static string ReadConfigString(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
		{
			if (string.IsNullOrWhiteSpace(stComponent))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(stComponent));
			}
			if (string.IsNullOrWhiteSpace(stItem))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(stItem));
			}

			// Stays ERR_GENERIC if no response tag is read, and that is the code the exception
			// reports.
			var returnValue = (ushort)ErrorCode.ERR_GENERIC;

			ITaggedServiceWriter iTaggedServiceWriter = onlinedevice.CreateService(CommandGroup.SETTINGS, SettingsCommand.SRV_GET_STRING_VALUE);
			IComplexNodeWriter pWriter = iTaggedServiceWriter.AddComplexTag(ComplexTag.TAG_GET_STRING_VALUE);

			// Each string is written as ASCII and then padded with zero bytes up to the alignment
			// the tag was created with; the key tag follows the component tag in the same complex
			// tag.
			IDataNodeWriter pDataTagWriter = pWriter.AddDataTag(DataTag.TAG_COMPONENT, ContentAlignment.Align42);
			pDataTagWriter.Write(stComponent, Encoding.ASCII);
			pDataTagWriter.AlignWithFillByte((byte)0);
			pDataTagWriter = pWriter.AddDataTag(DataTag.TAG_KEY, ContentAlignment.Align42);
			pDataTagWriter.Write(stItem, Encoding.ASCII);
			pDataTagWriter.AlignWithFillByte((byte)0);

			IServiceReader reader = onlinedevice.ExecuteService(iTaggedServiceWriter);
			// A reply counts only if it is in the settings-reply group and echoes the request's
			// command number.
			if (reader.Header.CommandGroup == CommandGroup.SETTINGSREPLAY
				 &&
				 reader.Header.Command == SettingsCommand.SRV_GET_STRING_VALUE)
			{
				foreach (IServiceTagReader pTagReader in reader)
				{
					if (pTagReader.TagId == ComplexTag.TAG_GET_STRING_RESPONSE)
					{
						// The status ushort comes first in the response tag, and the string value
						// is read from the same tag only after ERR_OK.
						returnValue = pTagReader.ReadUShort();
						if (returnValue == ErrorCode.ERR_OK)
						{
							//Sucess
							return pTagReader.ReadString(Encoding.ASCII);
						}

						if (returnValue == ErrorCode.ERR_FAILED)
						{
							//Not found
							return null;
						}
					}
				}
			}

			throw new OnlineManager2Exception(string.Format("Error reading string setting [{0}]{1}: 0x{2:X4}", stComponent, stItem, returnValue), returnValue);
		}

		/// <summary>
		/// Same request and reply flow as ReadConfigString, but on ERR_FAILED it returns -1. A
		/// return of -1 therefore comes both from a missing key and from a stored -1.
		/// </summary>
		public static int ReadConfigInt(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
		{
			if (string.IsNullOrWhiteSpace(stComponent))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(stComponent));
			}
			if (string.IsNullOrWhiteSpace(stItem))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(stItem));
			}

			ushort returnValue = (ushort)ErrorCode.ERR_GENERIC;

			ITaggedServiceWriter pWriter = onlinedevice.CreateService(CommandGroup.SETTINGS, SettingsCommand.SRV_GET_INT_VALUE);
			IComplexNodeWriter pComplexWriter = pWriter.AddComplexTag(ComplexTag.TAG_GET_INT_VALUE);

			IDataNodeWriter pDataWriter = pComplexWriter.AddDataTag(DataTag.TAG_COMPONENT, ContentAlignment.Align42);
			pDataWriter.Write(stComponent, Encoding.ASCII);
			pDataWriter.AlignWithFillByte((byte)0);
			pDataWriter = pComplexWriter.AddDataTag(DataTag.TAG_KEY, ContentAlignment.Align42);
			pDataWriter.Write(stItem, Encoding.ASCII);
			pDataWriter.AlignWithFillByte((byte)0);

			IServiceReader reader = onlinedevice.ExecuteService(pWriter);
			if (reader.Header.CommandGroup == CommandGroup.SETTINGSREPLAY
				 &&
				 reader.Header.Command == SettingsCommand.SRV_GET_INT_VALUE)
			{
				foreach (IServiceTagReader pTagReader in reader)
				{
					if (pTagReader.TagId == ComplexTag.TAG_GET_INT_RESPONSE)
					{
						// The status is read first, and the integer follows in the same tag only
						// when the status is ERR_OK.
						returnValue = pTagReader.ReadUShort();
						if (returnValue == ErrorCode.ERR_OK)
						{
							//Sucess
							return pTagReader.ReadInt();
						}

						if (returnValue == ErrorCode.ERR_FAILED)
						{
							//Not found
							return -1;
						}
					}
				}
			}

			throw new OnlineManager2Exception(string.Format("Error reading int setting [{0}]{1}: 0x{2:X4}", stComponent, stItem, returnValue), returnValue);
		}

		/// <summary>
		/// Delegates to the static overload with this item's component and key.
		/// </summary>
		public bool CheckExists(ConfigItem configItem)
		{
			var stComponent = configItem.ComponentKey;
			var stItem = configItem.ItemKey;
			return CheckExists(_device, stComponent, stItem);
		}
		/// <summary>
		/// Existence means ReadConfigString returned non-null. Any status other than ERR_OK or
		/// ERR_FAILED still throws instead of giving false.
		/// </summary>
		public static bool CheckExists(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
		{
			return ReadConfigString(onlinedevice,  stComponent, stItem) != null;
		}

		/// <summary>
		/// Sends component, key and value as three data tags. Only ERR_OK returns; every other
		/// outcome throws with component, key and value in the message.
		/// </summary>
		public static void WriteConfigString(IOnlineDevice5 onlinedevice, string stComponent, string stItem, string stValue)
		{
			if (string.IsNullOrWhiteSpace(stComponent))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(stComponent));
			}
			if (string.IsNullOrWhiteSpace(stItem))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(stItem));
			}

			var returnValue = (ushort)ErrorCode.ERR_GENERIC;

			ITaggedServiceWriter iTaggedServiceWriter = onlinedevice.CreateService(CommandGroup.SETTINGS, SettingsCommand.SRV_SET_STRING_VALUE);
			IComplexNodeWriter pWriter = iTaggedServiceWriter.AddComplexTag(ComplexTag.TAG_SET_STRING_VALUE);
			IDataNodeWriter pDataTagWriter = pWriter.AddDataTag(DataTag.TAG_COMPONENT, ContentAlignment.Align42);
			pDataTagWriter.Write(stComponent, Encoding.ASCII);
			pDataTagWriter.AlignWithFillByte((byte)0);
			pDataTagWriter = pWriter.AddDataTag(DataTag.TAG_KEY, ContentAlignment.Align42);
			pDataTagWriter.Write(stItem, Encoding.ASCII);
			pDataTagWriter.AlignWithFillByte((byte)0);
			pDataTagWriter = pWriter.AddDataTag(DataTag.TAG_STRING_VALUE, ContentAlignment.Align42);
			pDataTagWriter.Write(stValue, Encoding.ASCII);
			pDataTagWriter.AlignWithFillByte((byte)0);

			IServiceReader reader = onlinedevice.ExecuteService(iTaggedServiceWriter);
			if (reader.Header.CommandGroup == CommandGroup.SETTINGSREPLAY
				 &&
				 reader.Header.Command == SettingsCommand.SRV_SET_STRING_VALUE)
			{
				foreach (IServiceTagReader pTagReader in reader)
				{
					if (pTagReader.TagId == ComplexTag.TAG_SET_STRING_RESPONSE)
					{
						returnValue = pTagReader.ReadUShort();
						if (returnValue == ErrorCode.ERR_OK)
						{
							return;
						}
					}
				}
			}

			throw new OnlineManager2Exception(string.Format("Error writing setting [{0}]{1} as '{2}': 0x{3:X4}", stComponent, stItem, stValue, returnValue), returnValue);
		}

		/// <summary>
		/// ERR_NO_OBJECT counts as success along with ERR_OK, so removing a key that does not
		/// exist, or removing one twice, does not throw.
		/// </summary>
		public static void RemoveConfigString(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
		{
			if (string.IsNullOrWhiteSpace(stComponent))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(stComponent));
			}
			if (string.IsNullOrWhiteSpace(stItem))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(stItem));
			}

			var returnValue = (ushort)ErrorCode.ERR_GENERIC;

			ITaggedServiceWriter iTaggedServiceWriter = onlinedevice.CreateService(CommandGroup.SETTINGS, SettingsCommand.SRV_REMOVE_KEY);
			IComplexNodeWriter pWriter = iTaggedServiceWriter.AddComplexTag(ComplexTag.TAG_REMOVE_KEY);
			IDataNodeWriter pDataTagWriter = pWriter.AddDataTag(DataTag.TAG_COMPONENT, ContentAlignment.Align42);
			pDataTagWriter.Write(stComponent, Encoding.ASCII);
			pDataTagWriter.AlignWithFillByte((byte)0);
			pDataTagWriter = pWriter.AddDataTag(DataTag.TAG_KEY, ContentAlignment.Align42);
			pDataTagWriter.Write(stItem, Encoding.ASCII);
			pDataTagWriter.AlignWithFillByte((byte)0);

			IServiceReader reader = onlinedevice.ExecuteService(iTaggedServiceWriter);
			if (reader.Header.CommandGroup == CommandGroup.SETTINGSREPLAY
				 && reader.Header.Command == SettingsCommand.SRV_REMOVE_KEY)
			{
				foreach (IServiceTagReader pTagReader in reader)
				{
					if (pTagReader.TagId == ComplexTag.TAG_REMOVE_KEY_RESPONSE)
					{
						returnValue = pTagReader.ReadUShort();
						if (returnValue == ErrorCode.ERR_OK || returnValue == ErrorCode.ERR_NO_OBJECT)
						{
							return;
						}
					}
				}
			}

			throw new OnlineManager2Exception(string.Format("Error deleting setting [{0}]{1}: 0x{2:X4}", stComponent, stItem, returnValue), returnValue);
		}

	}


	/// <summary>
	/// Requests are sent in the SETTINGS group, and replies are accepted only in SETTINGSREPLAY.
	/// </summary>
	abstract class CommandGroup
	{
		public const ushort  SETTINGS = 6;
		public const ushort SETTINGSREPLAY = 134;
	}

	/// <summary>
	/// Command numbers select the operation inside the settings group; each reply header must echo
	/// the number of its request.
	/// </summary>
	abstract class SettingsCommand
	{
		public const ushort SRV_GET_INT_VALUE = 1;
		public const ushort SRV_SET_INT_VALUE = 2;
		public const ushort SRV_GET_STRING_VALUE = 3;
		public const ushort SRV_SET_STRING_VALUE = 4;
		public const ushort SRV_REMOVE_KEY = 5;
	}

	/// <summary>
	/// All request tags share one number and all response tags share another, so operations are
	/// told apart by the command number rather than by the tag.
	/// </summary>
	abstract class ComplexTag
	{
		public const ushort TAG_GET_INT_VALUE = 129;
		public const ushort TAG_GET_INT_RESPONSE = 1;
		public const ushort TAG_SET_INT_VALUE = 129;
		public const ushort TAG_SET_INT_RESPONSE = 1;
		public const ushort TAG_GET_STRING_VALUE = 129;
		public const ushort TAG_GET_STRING_RESPONSE = 1;
		public const ushort TAG_SET_STRING_VALUE = 129;
		public const ushort TAG_SET_STRING_RESPONSE = 1;
		public const ushort TAG_REMOVE_KEY = 129;
		public const ushort TAG_REMOVE_KEY_RESPONSE = 1;
	}

	/// <summary>
	/// Data tags placed inside a request's complex tag: the component and the key always, and a
	/// string value only for writes.
	/// </summary>
	abstract class DataTag
	{
		public const ushort TAG_COMPONENT = 16;
		public const ushort TAG_KEY = 17;
		public const ushort TAG_INT_VALUE = 18;
		public const ushort TAG_STRING_VALUE = 19;
	}

	/// <summary>
	/// Status codes read from the first ushort of a response tag. The methods above test only
	/// ERR_OK, ERR_FAILED and ERR_NO_OBJECT, and ERR_GENERIC serves as the status reported when no
	/// response tag arrives.
	/// </summary>
	abstract class ErrorCode
	{
		public const ushort ERR_OK = 0;
		public const ushort ERR_FAILED = 1;
		public const ushort ERR_PARAMETER = 2;
		public const ushort ERR_NOTINITIALIZED = 3;
		public const ushort ERR_VERSION = 4;
		public const ushort ERR_TIMEOUT = 5;
		public const ushort ERR_NOBUFFER = 6;
		public const ushort ERR_PENDING = 10;
		public const ushort ERR_NUMPENDING = 11;
		public const ushort ERR_NOTIMPLEMENTED = 12;
		public const ushort ERR_INVALIDID = 13;
		public const ushort ERR_OVERFLOW = 14;
		public const ushort ERR_BUFFERSIZE = 15;
		public const ushort ERR_NO_OBJECT = 16;
		public const ushort ERR_NOMEMORY = 17;
		public const ushort ERR_DUPLICATE = 18;
		public const ushort ERR_MEMORY_OVERWRITE = 19;
		public const ushort ERR_INVALID_HANDLE = 20;
		public const ushort ERR_END_OF_OBJECT = 21;
		public const ushort ERR_NO_CHANGE = 22;

		public const ushort ERR_L7_TAG_MISSING = 768;
		public const ushort ERR_L7_UNKNOWNCMDGROUP = 769;
		public const ushort ERR_L7_UNKNOWNCMD = 770;
		public const ushort ERR_GENERIC = 65407;
	}
}
