/*
 * Builds a drive program image as a byte array: an 8-byte preamble holding length, checksum and
 * header offset, then the padded program, then a header section whose offset fields point at
 * optional tables appended after it. Callers fill state through the public members, such as
 * program bytes, program ID, timed task period, fast-access parameters, program information
 * strings, custom menus, flags and source code. Every read of Image or call to GetOffsetTo
 * rebuilds the whole image from that state through ComposeImage. ComposeImage writes the header
 * with zeroed offsets, appends each non-empty table in a fixed order and patches the matching
 * offset, measured from the start of the header section; Image then runs ResolveImage to fill in
 * length and checksum and to enforce the size limit. Derivative applications, detected through the
 * active project, also get a mode mask and custom identifier read from the device's custom XML.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Xml;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.CustomMenus;
using FenveZa.Elrevia.Plugins.Image;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Utils;

#endregion

//**
//**  Implementation(s)   : DriveImageObject
//**
namespace FenveZa.Elrevia.Plugins.Image.Implementation
{
	using System.Collections.Generic;
	using System.Linq;
	using FenveZa.Elrevia.Plugins.CustomMenus;
	using FenveZa.MachineControlStudio.Common;
	using FenveZa.MachineControlStudio.Common.Helpers;
	using FenveZa.MachineControlStudio.Common.Utils;
	using _3S.ElreVia.Core.Components;

	[TypeGuid("{B8957954-A09B-4353-9EEF-B9BFB233CEE2}")]
	public class DriveImageObject : IImageObject
	{
		#region Constants

		//** Program magic number
		private const int MagicNumber = 0x5A_45_54_41;

		#endregion

		#region Data members

		#region Private members
		/// <summary>
		/// Byte length of the custom menu block from the latest ComposeImage; 0 when there are no
		/// custom menus or before any compose has run.
		/// </summary>
		private int _customMenuCodeSize;
		/// <summary>
		/// Stored as the first 4-byte field of the header section, right after the program; set
		/// through ProgramID.
		/// </summary>
		private uint _programId;
		#endregion
		#endregion

		#region Constructor

		/// <summary>
		/// Assigns type-level limits on MenuObject, Mnemonic, AttributeBase and ParameterObject, so
		/// each new instance resets them for every user of those types. Custom menus may only be
		/// number 30, parameters run 1 to 100, names are capped at 16 characters, and 16-bit
		/// strings, parameter arrays and parameter handlers are turned off.
		/// </summary>
		public DriveImageObject()
		{
			MenuObject.LowestMenuNumber = 30;
			MenuObject.HighestMenuNumber = 30;
			MenuObject.MenuHasParameterZero = true;

			Mnemonic.MaximumNameLength = 16;
			AttributeBase.Allow16BitStringParameters = false;
			AttributeBase.AllowArraysOfParameters = false;
			AttributeBase.AllowParameterHandlers = false;

			ParameterObject.LowestParameterNumber = 1;
			ParameterObject.HighestParameterNumber = 100;

			// Maximum location counts per RAM group and type; the Store group gets zero of every
			// type, and only StandardPlc and Standard allow a bit location.
			MenuObject.SetMaximumLocation(RAMGroup.Store, RAMType.Float, 0);
			MenuObject.SetMaximumLocation(RAMGroup.Store, RAMType.Integer, 0);
			MenuObject.SetMaximumLocation(RAMGroup.Store, RAMType.Bits, 0);

			MenuObject.SetMaximumLocation(RAMGroup.StandardPlc, RAMType.Float, 4);
			MenuObject.SetMaximumLocation(RAMGroup.StandardPlc, RAMType.Integer, 4);
			MenuObject.SetMaximumLocation(RAMGroup.StandardPlc, RAMType.Bits, 1);

			MenuObject.SetMaximumLocation(RAMGroup.Standard, RAMType.Float, 32);
			MenuObject.SetMaximumLocation(RAMGroup.Standard, RAMType.Integer, 32);
			MenuObject.SetMaximumLocation(RAMGroup.Standard, RAMType.Bits, 1);

			MenuObject.SetMaximumLocation(RAMGroup.Advanced, RAMType.Float, 16);
			MenuObject.SetMaximumLocation(RAMGroup.Advanced, RAMType.Integer, 16);
			MenuObject.SetMaximumLocation(RAMGroup.Advanced, RAMType.Bits, 0);

			MenuObject.SetMaximumLocation(RAMGroup.ConfigResetOnly, RAMType.Float, 16);
			MenuObject.SetMaximumLocation(RAMGroup.ConfigResetOnly, RAMType.Integer, 16);
			MenuObject.SetMaximumLocation(RAMGroup.ConfigResetOnly, RAMType.Bits, 0);
		}

		#endregion

		#region Private Methods

		// ReSharper disable once FunctionComplexityOverflow
		private ByteArrayMerger ComposeCustomIdentifier(string identifier)
		{
			// An empty identifier also throws ArgumentNullException, so callers must check for
			// empty first, as ComposeImage does before calling.
			if (string.IsNullOrEmpty(identifier))
			{
				throw new ArgumentNullException("identifier", "The identifier argument can not be null");
			}

			// Block layout: a GlobalID field from '\0', a ushort length, the zero-terminated UTF-8
			// text capped at ProgramInformationStringMaxBytes, then padding to a 4-byte boundary;
			// the length counts characters, so "ABC" gives 4.
			ByteArrayMerger customIdentifierMerger = new ByteArrayMerger();
			customIdentifierMerger.Add("GlobalID", ByteHelper.GetBytes('\0'));
			// Length is size of string including the null terminator
			customIdentifierMerger.Add("Length", ByteHelper.GetBytes((ushort)(identifier.Length + 1)));
			customIdentifierMerger.Add("Identifier", UTF8.ZeroTerminatedUtf8String(identifier, ProgramInformationStringMaxBytes));
			customIdentifierMerger.AddPadding(4);
			return customIdentifierMerger;
		}

		// ReSharper disable once FunctionComplexityOverflow
		private ByteArrayMerger ComposeRuntimeOptionsDefinitionTable()
		{
			// The table always holds at least its magic number, timed task period and count words
			// (12 bytes), so ComposeImage always finds it non-empty and always sets its offset.
			ByteArrayMerger runtimeOptionsMerger = new ByteArrayMerger();
			runtimeOptionsMerger.Add("MagicNumber", ByteHelper.GetBytes((uint)MagicNumber));
			runtimeOptionsMerger.Add("TimedTaskPeriod", ByteHelper.GetBytes((uint)_timedTaskPeriod));
			runtimeOptionsMerger.Add("Count", ByteHelper.GetBytes((uint)_fastAccessParametersList.Count));
			for (int i = 0; i < _fastAccessParametersList.Count; i++)
			{
				// Each entry masks menu and parameter to 10 bits each; menu 20 with parameter 5
				// gives (20 << 10) | 5 = 20485, and a menu number of 1024 masks to 0.
				uint parameter;
				IFastAccessParameterDefinition fastAccessParameterDefinition = _fastAccessParametersList[i];

				// MenuNumber( bits 19-10)
				parameter = (uint)((fastAccessParameterDefinition.Menu & 0x3FF) << 10);

				// Parameter( bits 0-9)
				parameter |= (uint)(fastAccessParameterDefinition.Parameter & 0x3FF);

				runtimeOptionsMerger.Add("Parameter" + i, ByteHelper.GetBytes(parameter));
			}

			// Keeps the following table on a 4-byte boundary.
			runtimeOptionsMerger.AddPadding(4);

			return runtimeOptionsMerger;
		}

		// ReSharper disable once FunctionComplexityOverflow
		private ByteArrayMerger ComposeProgramInformationArray()
		{
			ByteArrayMerger stringArrayMerger = new ByteArrayMerger();
			// Build a list containing the non-empty strings
			List<IProgramInformation> nonEmptyStrings = new List<IProgramInformation>(_programInformationStringList.Count);
			// Entries with null or empty text are dropped before counting, so they take no slot in
			// the table, and the remaining strings keep their list order.
			foreach (IProgramInformation programInformationString in _programInformationStringList)
			{
				if (!string.IsNullOrEmpty(programInformationString.String))
				{
					nonEmptyStrings.Add(programInformationString);
				}
			}

			// With no non-empty strings the merger stays empty, and ComposeImage leaves
			// ProgramInformationStringsTableOffset at 0.
			if (nonEmptyStrings.Count > 0)
			{
				stringArrayMerger.Add("Count", ByteHelper.GetBytes((uint)nonEmptyStrings.Count));

				// Calculate the offset to the first string of the PIA
				int nextStringOffset = 4 * (1 + nonEmptyStrings.Count);

				// Offsets are measured from the start of this table. With two strings, the count
				// and two info words take 12 bytes, so the first string sits at 12; if it is "AB",
				// which encodes to 3 bytes with its terminator, the second string starts at 15.
				for (int i = 0; i < nonEmptyStrings.Count; i++)
				{
					IProgramInformation programInformation = nonEmptyStrings[i];
					uint offsetAndId;

					// stringId(bits 31 - 16)
					offsetAndId = (uint)programInformation.StringId << 16;

					// programInformation offset(bits 15-0)
					offsetAndId |= (uint)(nextStringOffset & 0x0000ffff);

					stringArrayMerger.Add(string.Format("StringInformation{0}", i), ByteHelper.GetBytes(offsetAndId));
					// Uses the same encoding call as the second loop, so each computed offset
					// matches the bytes actually written; strings are packed back to back with no
					// alignment between them.
					nextStringOffset += UTF8.ZeroTerminatedUtf8String(programInformation.String, ProgramInformationStringMaxBytes).Length;
				}

				for (int i = 0; i < nonEmptyStrings.Count; i++)
				{
					IProgramInformation programInformation = nonEmptyStrings[i];
					stringArrayMerger.Add(string.Format("String{0}", i), UTF8.ZeroTerminatedUtf8String(programInformation.String, ProgramInformationStringMaxBytes));
				}

				stringArrayMerger.AddPadding(4);
			}

			return stringArrayMerger;
		}

		private ByteArrayMerger ComposeSourceBytes()
		{
			ByteArrayMerger sourceBytesMerger = new ByteArrayMerger();

			// Null or empty source data yields an empty merger, so nothing is appended. Otherwise
			// a magic word and a uint length come before the raw bytes. This section has no offset
			// field in the header and always ends the image.
			if (SourceCodeData != null && SourceCodeData.Length > 0)
			{
				sourceBytesMerger.Add("SourceCodeMagicNumber", ByteHelper.GetBytes(0x18_A5_B4_C5u));
				sourceBytesMerger.Add("SourceCodeLength", ByteHelper.GetBytes((uint)SourceCodeData.Length));
				sourceBytesMerger.Add("SourceCode", SourceCodeData);
			}

			return sourceBytesMerger;
		}

		/// <summary>
		/// offsetToModeTable is where this block will start, measured from the header section
		/// start, so the menu offsets written into the mode table share that base.
		/// </summary>
		private ByteArrayMerger ComposeCustomMenuArray(CTProgramImageType imageType, int offsetToModeTable)
		{
			ByteArrayMerger customMenusMerger = new ByteArrayMerger();
			if (_customMenusList.Count > 0)
			{
				// Drive layout: a ushort mode count, one ushort slot per mode of every menu,
				// padding to 4 bytes, then each menu's composed bytes, with each slot later set to
				// where its menu starts. Example: one menu with modes 1 and 2 and
				// offsetToModeTable 60 gives 6 bytes of table padded to 8, so the menu starts at
				// 68 and both Mode1 and Mode2 hold 68.
				if (imageType == CTProgramImageType.DrivePortion)
				{
					int totalModeCount = 0;
					for (int i = 0; i < _customMenusList.Count; i++)
					{
						totalModeCount += _customMenusList[i].Modes.Count();
					}

					customMenusMerger.Add("ModeNumber", ByteHelper.GetBytes((ushort)totalModeCount));
					for (int i = 0; i < _customMenusList.Count; i++)
					{
						foreach (int mode in _customMenusList[i].Modes)
						{
							// Slots are keyed by mode number and hold 0 until the menu that owns
							// the mode is appended below.
							customMenusMerger.Add("Mode" + mode.ToString(CultureInfo.InvariantCulture), ByteHelper.GetBytes((ushort)0));
						}
					}

					customMenusMerger.AddPadding(4);

					// Taken after the padding, so it points at the first byte of the first menu.
					int ddfModeOffset = offsetToModeTable + customMenusMerger.Length;
					for (int i = 0; i < _customMenusList.Count; i++)
					{
						IMenuObject menu = _customMenusList[i];

						customMenusMerger.Add("CustomMenu" + i.ToString(CultureInfo.InvariantCulture), menu.ComposeCustomMenu());
						foreach (int mode in menu.Modes)
						{
							customMenusMerger.Set("Mode" + mode.ToString(CultureInfo.InvariantCulture), ByteHelper.GetBytes((ushort)ddfModeOffset));
						}

						// Every menu is located by the running length plus offsetToModeTable,
						// which makes the stored mode offsets relative to the header section like
						// the other header offsets. Each offset must still fit in a ushort.
						ddfModeOffset = offsetToModeTable + customMenusMerger.Length;
					}
				}
				else if (imageType == CTProgramImageType.ControlPortion)
				{
					// The control layout is the composed menus back to back, with no mode table or
					// offsets.
					for (int i = 0; i < _customMenusList.Count; i++)
					{
						IMenuObject menu = _customMenusList[i];
						customMenusMerger.Add("CustomMenu" + i.ToString(CultureInfo.InvariantCulture), menu.ComposeCustomMenu());
					}
				}
			}

			return customMenusMerger;
		}

		/// <summary>
		/// Unlike the drive menu block, the table always has MaximumModeNumber slots, for modes 1
		/// up to that maximum. A mode that no menu claims keeps offset 0, and each claimed slot
		/// points at the custom strings of the menu that owns that mode, measured on the same base
		/// as offsetToModeTable.
		/// </summary>
		private ByteArrayMerger ComposeCustomStringArray(int offsetToModeTable)
		{
			ByteArrayMerger customMenusMerger = new ByteArrayMerger();
			if (_customMenusList.Count > 0)
			{
				customMenusMerger.Add("ModeNumber", ByteHelper.GetBytes(CustomMenuInfo.MaximumModeNumber));
				for (int i = 1; i <= CustomMenuInfo.MaximumModeNumber; i++)
				{
					int mode = i;
					customMenusMerger.Add("Mode" + mode.ToString(CultureInfo.InvariantCulture), ByteHelper.GetBytes((ushort)0));
				}

				customMenusMerger.AddPadding(4);

				int ddfModeOffset = offsetToModeTable + customMenusMerger.Length;
				for (int i = 0; i < _customMenusList.Count; i++)
				{
					IMenuObject menu = _customMenusList[i];

					customMenusMerger.Add("CustomStrings" + i.ToString(CultureInfo.InvariantCulture), menu.ComposeCustomStrings());
					foreach (int mode in menu.Modes)
					{
						customMenusMerger.Set("Mode" + mode.ToString(CultureInfo.InvariantCulture), ByteHelper.GetBytes((ushort)ddfModeOffset));
					}

					ddfModeOffset = offsetToModeTable + customMenusMerger.Length;
				}
			}

			return customMenusMerger;
		}

		/// <summary>
		/// This method composes the entire image
		/// </summary>
		private ByteArrayMerger ComposeImage()
		{
			// The preamble is ImageLength (2), Checksum (4) and HeaderOffset (2), so the header
			// section starts right after the program: a 100-byte program gives headerOffset 108.
			// The Program setter pads the program to 4 bytes, which keeps the header word-aligned.
			int headerOffset = ImageHeaderSize + _program.Length;

			ByteArrayMerger imageMerger = new ByteArrayMerger();
			// Fields that depend on the finished image or on optional tables start as zero and are
			// patched with Set later, so field sizes and positions never shift.
			imageMerger.Add("ImageLength", ByteHelper.GetBytes((ushort)0));
			imageMerger.Add("Checksum", ByteHelper.GetBytes((uint)0));
			imageMerger.Add("HeaderOffset", ByteHelper.GetBytes((ushort)headerOffset));
			imageMerger.Add("Program", _program.Bytes);
			imageMerger.Add("ProgramId", ByteHelper.GetBytes(_programId));
			imageMerger.Add("ImageVersion", ByteHelper.GetBytes(ImageVersion));
			imageMerger.Add("HeaderVersion", ByteHelper.GetBytes(HeaderVersion));

			// The mode mask and every offset stay 0 unless the matching section is appended below,
			// so a reader sees 0 for any section that was not added.
			imageMerger.Add("ModeMask", ByteHelper.GetBytes((ushort)0));
			imageMerger.Add("CustomIdentifierOffset", ByteHelper.GetBytes((ushort)0));
			imageMerger.Add("CustomisableMenusOffset", ByteHelper.GetBytes((ushort)0));
			imageMerger.Add("CustomisableMenusIdentifier", ByteHelper.GetBytes((uint)0));
			imageMerger.Add("CoreMenuCustomisationOffset", ByteHelper.GetBytes((ushort)0)); // Obsolete
			imageMerger.Add("CoreMenuCustomisationIdentifier", ByteHelper.GetBytes((uint)0)); // Obsolete
			imageMerger.Add("StringsTableOffset", ByteHelper.GetBytes((ushort)0)); // Obsolete
			imageMerger.Add("RequiredOptionsOffset", ByteHelper.GetBytes((ushort)0));
			imageMerger.Add("ProhibitedOptionsOffset", ByteHelper.GetBytes((ushort)0));
			imageMerger.Add("ImageFlags", ByteHelper.GetBytes((ushort)_imageFlags));
			imageMerger.Add("RuntimeOptionsDefinitionTableOffset", ByteHelper.GetBytes((ushort)0));
			imageMerger.Add("ProgramInformationStringsTableOffset", ByteHelper.GetBytes((ushort)0));

			imageMerger.AddPadding(4); // The header is up to Word Alignment

			// Running size of the header section, used as the offset of the next appended table.
			// With 2-byte ushorts and 4-byte uints, the fields from ProgramId onward total 36
			// bytes and are already 4-aligned, so the first table lands at offset 36.
			int imageItemsLength = imageMerger.Length - headerOffset;

			if (GetIsDerivative())
			{
				bool resolved = false;
				string derivativeModeMask = GetCustomDdfString("ModeMask");
				if (!string.IsNullOrEmpty(derivativeModeMask))
				{
					ushort derivativeModeMaskNumber = 0;
					// A 0x or 0X prefix is stripped because HexNumber parsing does not accept it;
					// "0x1F" becomes 0x1F. Text that does not parse or overflows a ushort leaves
					// resolved false.
					derivativeModeMask = derivativeModeMask.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? derivativeModeMask.Remove(0, 2) : derivativeModeMask;
					if (ushort.TryParse(derivativeModeMask, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out derivativeModeMaskNumber))
					{
						imageMerger.Set("ModeMask", ByteHelper.GetBytes(derivativeModeMaskNumber));
						resolved = true;
					}
				}

				// The fallback mask 0x0F applies to any derivative whose ModeMask element is
				// missing, empty or unparsable.
				if (!resolved)
				{
					// For derivatives, we use to blanket set it permissive the derivative
					// in the format file is meant to be the authority
					imageMerger.Set("ModeMask", ByteHelper.GetBytes((ushort)0x0F));
				}

				// Only derivatives with a non-empty DerivativeIdentifier get the identifier block,
				// and it comes first, at the current running offset.
				string derivativeIdentifier = GetCustomDdfString("DerivativeIdentifier");
				if (!string.IsNullOrEmpty(derivativeIdentifier))
				{
					ByteArrayMerger customIdentifierMerger = ComposeCustomIdentifier(derivativeIdentifier);
					imageMerger.Set("CustomIdentifierOffset", ByteHelper.GetBytes((ushort)imageItemsLength));
					imageMerger.Add("CustomIdentifier", customIdentifierMerger.Bytes);
					imageItemsLength += customIdentifierMerger.Length;
				}
			}

			// Sections are appended in a fixed order: identifier, runtime options, program
			// information, custom menus, source code. Each offset field receives the running
			// length before that section's bytes are added, so reordering these blocks changes
			// every later offset.
			ByteArrayMerger runtimeOptionsMerger = ComposeRuntimeOptionsDefinitionTable();
			if (runtimeOptionsMerger.Length > 0)
			{
				imageMerger.Set("RuntimeOptionsDefinitionTableOffset", ByteHelper.GetBytes((ushort)imageItemsLength));
				imageMerger.Add("RuntimeOptionsDefinitionTable", runtimeOptionsMerger.Bytes);
				imageItemsLength += runtimeOptionsMerger.Length;
			}

			ByteArrayMerger stringArrayMerger = ComposeProgramInformationArray();
			if (stringArrayMerger.Length > 0)
			{
				imageMerger.Set("ProgramInformationStringsTableOffset", ByteHelper.GetBytes((ushort)imageItemsLength));
				imageMerger.Add("ProgramInformation", stringArrayMerger.Bytes);
				imageItemsLength += stringArrayMerger.Length;
			}

			// The menu block needs its own start offset to fill its mode table, so it is composed
			// with the current running length.
			ByteArrayMerger customMenuMerger = ComposeCustomMenuArray(CTProgramImageType.DrivePortion, imageItemsLength);
			if (customMenuMerger.Length > 0)
			{
				imageMerger.Set("CustomisableMenusOffset", ByteHelper.GetBytes((ushort)imageItemsLength));
				// This identifier field carries the byte length of the menu block.
				imageMerger.Set("CustomisableMenusIdentifier", ByteHelper.GetBytes((uint)customMenuMerger.Length));
				imageMerger.Add("CustomMenus", customMenuMerger.Bytes);
				imageItemsLength += customMenuMerger.Length;
			}

			// Capture the size here before other customisations are optionally added
			_customMenuCodeSize = customMenuMerger.Length;

			ByteArrayMerger sourceBytesMerger = ComposeSourceBytes();
			if (sourceBytesMerger.Length > 0)
			{
				imageMerger.Add("SourceCode", sourceBytesMerger.Bytes);
				imageItemsLength += sourceBytesMerger.Length;
			}

			// Capture the size of each image component by label name
			_composedImageComponents.Clear();
			// Records each labelled component's byte length for this compose, replacing the
			// previous record.
			foreach (string key in imageMerger.Keys)
			{
				_composedImageComponents.Add(key, imageMerger[key].Length);
			}

			return imageMerger;
		}

		/// <summary>
		/// Follows the primary project, its active application, the device object above it and that
		/// device's custom info XML. It returns the value attribute of the first descendant element
		/// with the given name, and an empty string when any link, the element or the attribute is
		/// missing.
		/// </summary>
		private string GetCustomDdfString(string elementName)
		{
			string elementValue = "";
			XmlDocument deviceInfoXml = new XmlDocument();
			// A null resolver stops external resources referenced by the XML from being resolved
			// during loading.
			deviceInfoXml.XmlResolver = null;
			var project = _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject;
			if (project != null)
			{
				Guid activeGuid = project.ActiveApplication;
				// ReSharper disable once ComparisonWithNull
				if (activeGuid != Guid.Empty)
				{
					var metaObject = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, activeGuid);
					if (metaObject != null)
					{
						IElreviaHelper elreviaHelper = CoreHelper.GetSystemInstanceSafe<IElreviaHelper>();
						if (elreviaHelper != null)
						{
							var deviceObject = ProjectHelper.FindObjectAbove<_3S.ElreVia.DeviceObject.IDeviceObject>(metaObject.Object);
							if (deviceObject != null)
							{
								string deviceFmtString = deviceObject.DeviceInfo.Custom;
								// LoadXml is outside the try below, so malformed XML throws out of
								// this method; only failures in the node lookup become an empty
								// string.
								deviceInfoXml.LoadXml(deviceFmtString);
								if (deviceInfoXml.DocumentElement != null)
								{
									try
									{
										XmlElement element = deviceInfoXml.DocumentElement.SelectSingleNode(string.Format("descendant::{0}", elementName)) as XmlElement;
										if (element != null)
										{
											elementValue = element.GetAttribute("value");
										}
									}
									catch (Exception)
									{
										return string.Empty;
									}
								}
							}
						}
					}
				}
			}

			return elementValue;
		}

		private void ResolveImage(ByteArrayMerger image)
		{
			// The CRC starts at byte 6, past the 2-byte ImageLength and 4-byte Checksum, so
			// neither field is covered. That is why the CRC can be computed before either field is
			// filled in.
			uint checksum = CrcHelper.CalculateCrc(image.Bytes, 6, image.Length);
			image.Set("ImageLength", ByteHelper.GetBytes((ushort)image.Length));
			image.Set("Checksum", ByteHelper.GetBytes(checksum));

			// The limit is checked after the fields are set, so an oversized image throws instead
			// of being returned from Image.
			if (image.Length > MaximumImageSize)
			{
				throw new InvalidOperationException("The image size exceeds " + MaximumImageSize + " bytes, current size is " + image.Length + " bytes.");
			}
		}

		private void ParseImage(byte[] image)
		{
		}
		#endregion

		#region Static Private Methods

		/// <summary>
		/// False unless the primary project has a non-empty active application whose object is an
		/// ICTApplication, in which case its IsDerivative flag is returned.
		/// </summary>
		private static bool GetIsDerivative()
		{
			bool isDerivative = false;
			var project = _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject;
			if (project != null)
			{
				Guid activeGuid = project.ActiveApplication;
				// ReSharper disable once ComparisonWithNull
				if (activeGuid != Guid.Empty)
				{
					var metaObject = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, activeGuid);
					if (metaObject != null)
					{
						var ctApp = metaObject.Object as ICTApplication;
						if (ctApp != null)
						{
							isDerivative = ctApp.IsDerivative;
						}
					}
				}
			}

			return isDerivative;
		}
		#endregion

		#region Internal Members

		#region IImageObject Members

		/// <summary>
		///  Gets, sets the items array
		/// </summary>
		public byte[] Image
		{
			// Rebuilds and resolves the image on every read, which also refreshes
			// CustomMenuCodeSize and ComposedImageComponents.
			get
			{
				ByteArrayMerger imageMerger = ComposeImage();
				ResolveImage(imageMerger);
				return imageMerger.Bytes;
			}

			set { ParseImage(value); }
		}

		/// <summary>
		/// Gets the offset of a named item within the composed image, or -1 if it is not present
		/// </summary>
		public int GetOffsetTo(string itemName)
		{
			// Composes a fresh image without resolving it; offsets do not depend on the length or
			// checksum values, and the compose refreshes the same cached sizes as Image.
			var image = ComposeImage();
			if (image.ContainsKey(itemName))
			{
				return image.GetOffset(itemName);
			}

			return -1;
		}

		#region Maximum Image Size
		/// <summary>
		/// Default limit of 40960 bytes, enforced by ResolveImage.
		/// </summary>
		int _maximumImageSize = 40960;
		public int MaximumImageSize
		{
			get => _maximumImageSize;
			set => _maximumImageSize = value;
		}
		#endregion

		#region Custom Menu Management
		public IEnumerable<IMenuObject> CustomMenus
		{
			get { return _customMenusList; }
		}

		/// <summary>
		/// Returns the first menu with this number whose modes include the given mode, or null when
		/// none matches.
		/// </summary>
		public IMenuObject GetCustomMenu(int number, ushort mode)
		{
			IMenuObject customMenu = null;
			foreach (IMenuObject menu in _customMenusList)
			{
				if (menu.Number == number)
				{
					foreach (ushort modeOfMenu in menu.Modes)
					{
						if (mode == modeOfMenu)
						{
							customMenu = menu;
							break;
						}
					}
					if (customMenu != null) break;
				}
			}
			return customMenu;
		}

		/// <summary>
		/// Only the given mode is removed from the menu; the menu itself leaves the list once its
		/// last mode is gone.
		/// </summary>
		public void RemoveCustomMenu(int number, ushort mode)
		{
			IMenuObject customMenu = GetCustomMenu(number, mode);
			if (customMenu != null)
			{
				((MenuObject)customMenu).RemoveMode(mode);
				if (((MenuObject)customMenu).ModeCount == 0)
				{
					_customMenusList.Remove(customMenu);
				}
			}
		}

		public void RemoveCustomMenu(IMenuObject menu)
		{
			if (menu != null)
			{
				_customMenusList.Remove(menu);
			}
		}

		/// <summary>
		/// Each requested mode is checked first against existing menus with the same number, then
		/// against the valid range of 1 to CustomMenuInfo.MaximumModeNumber. Any failure throws
		/// before a menu is created or added, so the list is left unchanged.
		/// </summary>
		public IMenuObject NewCustomMenu(int number, MenuType type, MenuSubType subType, IEnumerable<ushort> modes)
		{
			IMenuObject menu = null;

			foreach (ushort mode in modes)
			{
				menu = GetCustomMenu(number, mode);
				if (menu != null)
				{
					throw new InvalidOperationException("Drive image already contains menu number " + number + ", mode " + mode + ".");
				}

				if (mode == 0 || mode > CustomMenuInfo.MaximumModeNumber)
				{
					throw new InvalidOperationException("Mode number " + mode + " is out of range.");
				}
			}

			menu = new MenuObject(this, number, type, subType, modes);
			_customMenusList.Add(menu);
			return menu;
		}
		#endregion

		#region Program Management
		public byte[] Program
		{
			get { return _program.Bytes; }

			// Replaces the stored program and pads it to 4 bytes; the getter returns the padded
			// bytes, and their length sets where the header section starts.
			set
			{
				_program.Clear();
				_program.Add("Program", value);
				_program.AddPadding(4);
			}
		}
		#endregion

		#region Timed Task Period

		/// <summary>
		/// Defaults to 1 and is written as a uint into the runtime options table.
		/// </summary>
		public int TimedTaskPeriod
		{
			get { return _timedTaskPeriod; }
			set { _timedTaskPeriod = value; }
		}
		#endregion

		#region Fast Access Parameters Management
		public IEnumerable<IFastAccessParameterDefinition> FastAccessParameterDefinitions
		{
			get { return _fastAccessParametersList; }
		}

		/// <summary>
		/// Returns null for an out-of-range index instead of throwing.
		/// </summary>
		public IFastAccessParameterDefinition GetFastAccessParameterDefinition(int index)
		{
			IFastAccessParameterDefinition fastAccessParameterDefinition = null;
			if (index >= 0 && index < _fastAccessParametersList.Count)
			{
				fastAccessParameterDefinition = _fastAccessParametersList[index];
			}

			return fastAccessParameterDefinition;
		}

		/// <summary>
		/// An out-of-range index is ignored.
		/// </summary>
		public void RemoveFastAccessParameterDefinition(int index)
		{
			if (index >= 0 && index < _fastAccessParametersList.Count)
			{
				_fastAccessParametersList.RemoveAt(index);
			}
		}

		public void RemoveFastAccessParameterDefinition(IFastAccessParameterDefinition fastAccessParameterDefinition)
		{
			if (fastAccessParameterDefinition != null)
			{
				_fastAccessParametersList.Remove(fastAccessParameterDefinition);
			}
		}

		/// <summary>
		/// Returns the new entry's index, or -1 when the argument is null and nothing was added.
		/// </summary>
		public int AddFastAccessParameterDefinition(IFastAccessParameterDefinition fastAccessParameterDefinition)
		{
			int index = -1;
			if (fastAccessParameterDefinition != null)
			{
				_fastAccessParametersList.Add(fastAccessParameterDefinition);
				index = _fastAccessParametersList.Count - 1;
			}

			return index;
		}
		#endregion

		#region Program Information String Management
		public IEnumerable<IProgramInformation> ProgramInformationStrings
		{
			get { return _programInformationStringList; }
		}

		/// <summary>
		/// Returns the first entry with the given ID, or null.
		/// </summary>
		public IProgramInformation GetProgramInformationString(ProgramInformationStringId stringId)
		{
			IProgramInformation stringInformation = null;
			foreach (IProgramInformation programInformation in _programInformationStringList)
			{
				if (programInformation.StringId == stringId)
				{
					stringInformation = programInformation;
					break;
				}
			}

			return stringInformation;
		}

		public void RemoveProgramInformationString(ProgramInformationStringId stringId)
		{
			IProgramInformation stringInformation = GetProgramInformationString(stringId);
			if (stringInformation != null)
			{
				_programInformationStringList.Remove(stringInformation);
			}
		}

		public void RemoveProgramInformationString(IProgramInformation programInformation)
		{
			if (programInformation != null)
			{
				_programInformationStringList.Remove(programInformation);
			}
		}

		/// <summary>
		/// Clears the PIA
		/// </summary>
		public void RemoveAllProgramInformationStrings()
		{
			_programInformationStringList.Clear();
		}

		/// <summary>
		/// When an entry with this ID already exists, it is returned unchanged and the new text is
		/// ignored.
		/// </summary>
		public IProgramInformation NewProgramInformationString(ProgramInformationStringId stringId, string text)
		{
			IProgramInformation programInformation = GetProgramInformationString(stringId);
			if (programInformation == null)
			{
				programInformation = new ProgramInformation(stringId, text);
				_programInformationStringList.Add(programInformation);
			}

			return programInformation;
		}
		#endregion

		#region Image Flags
		public ImageFlags ImageFlags
		{
			get { return _imageFlags; }
			set { _imageFlags = value; }
		}
		#endregion

		#region CustomMenuCodeSize
		/// <summary>
		/// Reflects the latest compose only; reading Image or calling GetOffsetTo updates it.
		/// </summary>
		public int CustomMenuCodeSize
		{
			get { return _customMenuCodeSize; }
		}
		#endregion

		#region Source Code
		/// <summary>
		/// Replaces any earlier source data and always returns true; passing null or an empty array
		/// means no source section is written.
		/// </summary>
		public bool AddSourceCode(byte[] data)
		{
			SourceCodeData = data;
			return true;
		}
		#endregion

		#region ProgramID
		public uint ProgramID
		{
			get { return _programId; }

			set { _programId = value; }
		}
		#endregion
		#endregion

		#endregion

		#region Member properties and variables

		#region Constants

		/// <summary>
		/// Both version constants are written into the header section right after ProgramId,
		/// ImageVersion first.
		/// </summary>
		private const ushort HeaderVersion = 1280;
		private const ushort ImageVersion = 0;
		/// <summary>
		/// Matches the 2 + 4 + 2 bytes of ImageLength, Checksum and HeaderOffset at the front of
		/// the image, which ComposeImage adds to the program length to find the header section.
		/// </summary>
		private const int _imageHeaderSize = 8;
		/// <summary>
		/// Size of strings in bytes including the terminating NULL
		/// </summary>
		private const int ProgramInformationStringMaxBytes = 95;
		#endregion

		#region Member variables
		/// <summary>
		/// Holds the program bytes plus padding; the Program setter replaces it as a whole.
		/// </summary>
		private readonly ByteArrayMerger _program = new ByteArrayMerger();
		private readonly List<IFastAccessParameterDefinition> _fastAccessParametersList = new List<IFastAccessParameterDefinition>();
		private readonly List<IProgramInformation> _programInformationStringList = new List<IProgramInformation>();
		private int _timedTaskPeriod = 1;
		/// <summary>
		/// A list of IMenuObject objects created by the NewCustomMenu method.
		/// </summary>
		private readonly List<IMenuObject> _customMenusList = new List<IMenuObject>();
		private ImageFlags _imageFlags;
		/// <summary>
		/// Maps each image component label to its byte length, rebuilt on every ComposeImage.
		/// </summary>
		private Dictionary<string, int> _composedImageComponents = new Dictionary<string, int>();
		#endregion

		#region Properties
		/// <summary>
		///  Gets the header size of the image, this is just here to be able to ask the header size.
		/// </summary>
		public int ImageHeaderSize
		{
			get { return _imageHeaderSize; }
		}

		public Dictionary<string, int> ComposedImageComponents
		{
			get { return _composedImageComponents; }
		}
		#endregion

		#endregion
		public byte[] SourceCodeData { get; internal set; }
	}
}
