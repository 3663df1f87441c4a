/*
 * Parses GSD text into this object in one pass. Read tracks the line count. ReadLogicalLine strips
 * comments and joins continued lines. The key pattern splits each line into keyword, bracketed
 * index and value, and Parse routes the line by its open block to a Module, PrmText or
 * ExtUserPrmData object, or to the global keywords. References between user parameters and texts
 * are checked only after the last line, so blocks may come after the lines that refer to them, and
 * missing targets become warnings. BuildUserPrmData later turns the parsed constants and
 * references into parameter bytes for the slave and for each module.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// The content of a GSD file (the description of a PROFIBUS DP device): "Keyword = value" lines,
	/// ';' starts a comment, '\' at the end of a line continues it. Module, PrmText and
	/// ExtUserPrmData blocks end with EndModule, EndPrmText and EndExtUserPrmData; other keywords and
	/// blocks are kept as text or skipped.
	/// </summary>
	internal class GsdFile
	{
		/// <summary>
		/// "Ext_User_Prm_Data_Const(0) = 0x00,0x01" gives key Ext_User_Prm_Data_Const, index "0"
		/// and value "0x00,0x01", while "#Profibus_DP" gives a key alone. A line that does not
		/// match is used whole as its key.
		/// </summary>
		private static readonly Regex s_keyLine = new Regex(@"^([#A-Za-z0-9_.]+)\s*(?:\(\s*([^)]*)\))?\s*(?:=\s*(.*))?$");
		private static readonly Regex s_dataType = new Regex(@"^(Unsigned8|Unsigned16|Unsigned32|Signed8|Signed16|Signed32|Bit|BitArea)\s*(?:\(\s*(\d+)\s*(?:-\s*(\d+))?\s*\))?\s+(\S+)\s*(.*)$", RegexOptions.IgnoreCase);

		internal string VendorName = string.Empty;
		internal string ModelName = string.Empty;
		internal string Revision = string.Empty;
		internal string OrderNumber = string.Empty;
		internal ushort IdentNumber;
		internal bool ModularStation;
		internal int MaxModule = 1;
		internal int MaxDiagDataLen;
		internal int UserPrmDataLen;
		internal byte[] UserPrmData;
		internal bool FreezeModeSupported;
		internal bool SyncModeSupported;
		internal readonly List<ExtUserPrmDataConst> ExtUserPrmDataConst = new List<ExtUserPrmDataConst>();
		internal readonly List<ExtUserPrmDataRef> ExtUserPrmDataRef = new List<ExtUserPrmDataRef>();
		internal readonly Dictionary<long, ExtUserPrmData> ExtUserPrmData = new Dictionary<long, ExtUserPrmData>();
		internal readonly Dictionary<long, PrmText> PrmTexts = new Dictionary<long, PrmText>();
		internal readonly List<Module> Modules = new List<Module>();
		/// <summary>The other keywords of the file outside blocks, with their text.</summary>
		internal readonly Dictionary<string, string> Keywords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Where each reference to a user parameter or text was made, for the checks at the end.</summary>
		private readonly Dictionary<object, int> _lines = new Dictionary<object, int>();

		/// <summary>
		/// Reads the file. A fault throws a GsdException with the line; a harmless mistake goes to the
		/// warning callback and the reading goes on.
		/// </summary>
		internal static GsdFile Read(TextReader reader, Action<string> warning)
		{
			GsdFile gsd = new GsdFile();
			int nLine = 0;
			try
			{
				gsd.Parse(reader, ref nLine, warning);
			}
			catch (GsdException e)
			{
				// An exception raised without a line (LineNr below 0) gets the count of physical
				// lines read so far, which is the last physical line of the logical line being
				// handled.
				if (e.LineNr < 0)
					e.LineNr = nLine;
				throw;
			}
			return gsd;
		}

		private void Parse(TextReader reader, ref int nLine, Action<string> warning)
		{
			string block = null;
			Module module = null;
			PrmText text = null;
			ExtUserPrmData prm = null;
			bool identFound = false;
			string line;
			while ((line = ReadLogicalLine(reader, ref nLine)) != null)
			{
				if (line.Length == 0)
					continue;
				Match match = s_keyLine.Match(line);
				string key = match.Success ? match.Groups[1].Value : line;
				string index = match.Groups[2].Value;
				// Value is null, not empty, when the line has no '='; outside blocks a keyword is
				// stored in Keywords only when it has a value.
				string value = match.Groups[3].Success ? match.Groups[3].Value.Trim() : null;
				string lower = key.ToLowerInvariant();
				// An end keyword has to close the block that is open. EndModule inside a PrmText
				// block, or any end keyword with no block open, throws with the keyword and the
				// line.
				if (lower == "endmodule" || lower == "endprmtext" || lower == "endextuserprmdata")
				{
					if (block == null || lower != "end" + block)
						throw new GsdEndOfBlockException(key, nLine);
					block = null;
					continue;
				}
				if (lower == "module" || lower == "prmtext" || lower == "extuserprmdata")
				{
					// Blocks cannot nest, and opening one while another is open throws with the
					// name of the open block. The opening line itself then falls through to the
					// switch below, which creates the block's object.
					if (block != null)
						throw new GsdEndOfBlockException(block, nLine);
					block = lower;
				}
				switch (block)
				{
					case "module":
						// Inside a module block, the Module line creates the module, and a line
						// made only of a number with no '=' sets its reference ("12" gives 12).
						// The F_ keywords go to the F lists by their leading 'f', and other
						// keywords are ignored.
						if (lower == "module")
						{
							string name = Unquote(value, out string rest);
							module = new Module(name, Numbers(rest).Select(n => (byte)n).ToArray());
							// The configuration bytes are decoded into throwaway lists only to
							// check them, so a bad configuration throws INVALID_CONFIG at this
							// line.
							GsdDeviceDescriptionConverter.Channels(module.Config, new List<string>(), new List<string>());
							module.Index = Modules.Count;
							Modules.Add(module);
						}
						else if (!match.Groups[3].Success && IsNumber(line))
							module.Reference = Number(line);
						else if (lower == "ext_module_prm_data_len")
							module.SetProperty("ext_module_prm_data_len", Number(value));
						else if (lower == "ext_user_prm_data_const" || lower == "f_ext_user_prm_data_const")
							(lower[0] == 'f' ? module.F_ExtUserPrmDataConst : module.ExtUserPrmDataConst).Add(Const(index, value));
						else if (lower == "ext_user_prm_data_ref" || lower == "f_ext_user_prm_data_ref")
							(lower[0] == 'f' ? module.F_ExtUserPrmDataRef : module.ExtUserPrmDataRef).Add(Ref(index, value, nLine));
						break;
					case "prmtext":
						if (lower == "prmtext")
						{
							text = new PrmText((ushort)Number(value));
							PrmTexts[text.ReferenceNumber] = text;
						}
						else if (lower == "text")
							text.AddText(Number(index), Unquote(value, out string _));
						break;
					case "extuserprmdata":
						// Inside this block every line that is not one of the three keywords is
						// read as the data type line, so an unknown keyword there throws
						// INVALID_NUMBER.
						if (lower == "extuserprmdata")
						{
							// ExtUserPrmData = 1 "Mode" splits into reference 1 and the name Mode;
							// without a second part the name is empty. A repeated reference number
							// replaces the earlier entry.
							string[] parts = value.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
							prm = new ExtUserPrmData((ushort)Number(parts[0]), parts.Length > 1 ? Unquote(parts[1], out string _) : string.Empty);
							ExtUserPrmData[prm.ReferenceNumber] = prm;
						}
						else if (lower == "prm_text_ref")
						{
							prm.TextRef = Number(value);
							_lines[prm] = nLine;
						}
						else if (lower == "changeable")
							prm.Changeable = Number(value) != 0;
						else if (lower == "visible")
							prm.Visible = Number(value) != 0;
						else
							DataTypeLine(prm, line, nLine, warning);
						break;
					default:
						identFound |= Global(lower, key, index, value, nLine);
						break;
				}
			}
			if (block != null)
				throw new GsdEndOfBlockException(block, nLine);
			if (!identFound)
				throw new GsdException(GsdErrorID.MISSING_KEYWORD);
			foreach (ExtUserPrmData data in ExtUserPrmData.Values.Where(d => d.TextRef >= 0 && !PrmTexts.ContainsKey(d.TextRef)))
				warning(string.Format(Strings.GsdWarning_UnknownPrmText, _lines[data], data.ReferenceNumber, data.TextRef));
			foreach (ExtUserPrmDataRef r in ExtUserPrmDataRef.Concat(Modules.SelectMany(m => m.ExtUserPrmDataRef.Concat(m.F_ExtUserPrmDataRef))).Where(r => !ExtUserPrmData.ContainsKey(r.lRefNumber)))
				warning(string.Format(Strings.GsdWarning_UnknownPrmRef, _lines[r], r.lOffset, r.lRefNumber));
		}

		/// <summary>A keyword outside blocks; true for the ident number.</summary>
		private bool Global(string lower, string key, string index, string value, int nLine)
		{
			switch (lower)
			{
				case "vendor_name": VendorName = Unquote(value, out string _); break;
				case "model_name": ModelName = Unquote(value, out string _); break;
				case "revision": Revision = Unquote(value, out string _); break;
				case "order_number": OrderNumber = Unquote(value, out string _); break;
				case "ident_number": IdentNumber = (ushort)Number(value); return true;
				case "station_type":
					if (Number(value) != 0)
						throw new GsdException(GsdErrorID.NOT_A_SLAVE);
					break;
				case "modular_station": ModularStation = Number(value) != 0; break;
				case "max_module": MaxModule = (int)Number(value); break;
				case "max_diag_data_len": MaxDiagDataLen = (int)Number(value); break;
				case "user_prm_data_len": UserPrmDataLen = (int)Number(value); break;
				case "user_prm_data": UserPrmData = Numbers(value).Select(n => (byte)n).ToArray(); break;
				case "freeze_mode_supp": FreezeModeSupported = Number(value) != 0; break;
				case "sync_mode_supp": SyncModeSupported = Number(value) != 0; break;
				case "ext_user_prm_data_const": ExtUserPrmDataConst.Add(Const(index, value)); break;
				case "ext_user_prm_data_ref": ExtUserPrmDataRef.Add(Ref(index, value, nLine)); break;
				default:
					if (value != null)
						Keywords[key] = value;
					break;
			}
			return false;
		}

		/// <summary>
		/// "Unsigned8 1 0-3", "Bit(2) 0 0-1", "BitArea(4-6) 2 0,2,4": type, default and the allowed
		/// values; a default that is not allowed is a harmless mistake: the first allowed value is used.
		/// </summary>
		private static void DataTypeLine(ExtUserPrmData prm, string line, int nLine, Action<string> warning)
		{
			Match match = s_dataType.Match(line);
			if (!match.Success)
				throw new GsdException(GsdErrorID.INVALID_NUMBER);
			string type = match.Groups[1].Value.ToLowerInvariant();
			if (type == "bit")
				prm.DataType = new DataType((int)Number(match.Groups[2].Value), (int)Number(match.Groups[2].Value));
			else if (type == "bitarea")
				prm.DataType = new DataType((int)Number(match.Groups[2].Value), (int)Number(match.Groups[3].Value));
			else
			{
				// The size comes from the end of the type name: Unsigned16 gives 2 bytes and the
				// name UINT, and Signed32 gives 4 bytes and DINT.
				int size = type.EndsWith("8") ? 1 : type.EndsWith("16") ? 2 : 4;
				bool signed = type.StartsWith("signed");
				prm.DataType = new DataType((signed ? "" : "U") + (size == 1 ? "SINT" : size == 2 ? "INT" : "DINT"), size, signed);
			}
			prm.Default = Number(match.Groups[4].Value);
			string allowed = match.Groups[5].Value.Trim();
			// Two values joined by '-' are a range, such as "0-3"; any other non-empty text is a
			// list, such as "0,2,4".
			Match range = Regex.Match(allowed, @"^(-?\w+)\s*-\s*(-?\w+)$");
			if (range.Success)
			{
				prm.Range = new Range(Number(range.Groups[1].Value), Number(range.Groups[2].Value));
				prm.ValueRange = allowed;
			}
			else if (allowed.Length > 0)
			{
				prm.Values = Numbers(allowed).ToArray();
				prm.ValueRange = allowed;
			}
			// For "Unsigned8 5 0-3", 5 lies outside 0-3, so a warning is given and the default
			// becomes 0, the range minimum. With no allowed values, every default is accepted.
			long first = prm.Range != null ? prm.Range.Min : prm.Values != null && prm.Values.Length > 0 ? prm.Values[0] : prm.Default;
			bool ok = prm.Range != null ? prm.Default >= prm.Range.Min && prm.Default <= prm.Range.Max : prm.Values == null || prm.Values.Contains(prm.Default);
			if (!ok)
			{
				warning(string.Format(Strings.GsdWarning_DefaultNotAllowed, nLine, prm.ReferenceNumber, prm.Name, prm.Default, allowed, first));
				prm.Default = first;
			}
		}

		/// <summary>
		/// The user parameter bytes: the constants, then each referenced user parameter's default
		/// (multi-byte values big-endian, bit areas into their bits), at least nMinLength long.
		/// </summary>
		internal byte[] BuildUserPrmData(IEnumerable<ExtUserPrmDataConst> consts, IEnumerable<ExtUserPrmDataRef> refs, long nMinLength)
		{
			// References to unknown parameters, or to parameters without a data type line, are
			// skipped here without a message; Parse has already warned about the unknown ones.
			List<ExtUserPrmDataRef> known = refs.Where(r => ExtUserPrmData.ContainsKey(r.lRefNumber) && ExtUserPrmData[r.lRefNumber].DataType != null).ToList();
			// The array is as long as the furthest byte any constant or reference reaches, and
			// never shorter than nMinLength; a bit field counts as one byte.
			long length = nMinLength;
			foreach (ExtUserPrmDataConst c in consts)
				length = Math.Max(length, c.lOffset + c.data.Length);
			foreach (ExtUserPrmDataRef r in known)
				length = Math.Max(length, r.lOffset + (ExtUserPrmData[r.lRefNumber].DataType.IsBitfield ? 1 : ExtUserPrmData[r.lRefNumber].DataType.Size));
			byte[] data = new byte[length];
			foreach (ExtUserPrmDataConst c in consts)
				Array.Copy(c.data, 0, data, c.lOffset, c.data.Length);
			// References are written after the constants, so they overwrite constant bytes at the
			// same offsets, except that a bit field replaces only its own bits.
			foreach (ExtUserPrmDataRef r in known)
			{
				ExtUserPrmData prm = ExtUserPrmData[r.lRefNumber];
				if (prm.DataType.IsBitfield)
				{
					// For bits 4-6 with default 2, mask = 7 << 4 = 0x70 and the value is 2 << 4 =
					// 0x20, so bits 4-6 of the byte become 010 and the other bits stay as they
					// were.
					int mask = ((1 << (prm.DataType.LastBit - prm.DataType.FirstBit + 1)) - 1) << prm.DataType.FirstBit;
					data[r.lOffset] = (byte)((data[r.lOffset] & ~mask) | ((int)(prm.Default << prm.DataType.FirstBit) & mask));
				}
				else
				{
					// Written big-endian: an Unsigned16 default of 0x1234 at offset 3 puts 0x12 in
					// byte 3 and 0x34 in byte 4, and a negative default gives its two's complement
					// bytes.
					for (int i = 0; i < prm.DataType.Size; i++)
						data[r.lOffset + i] = (byte)(prm.Default >> (8 * (prm.DataType.Size - 1 - i)));
				}
			}
			return data;
		}

		/// <summary>The slave's own user parameter bytes.</summary>
		internal byte[] BuildSlaveUserPrmData()
		{
			// The User_Prm_Data list itself is returned only when there are no Ext_User_Prm_Data
			// lines at all. Otherwise the bytes are built with UserPrmDataLen as the minimum
			// length, and with neither kind of data the result is UserPrmDataLen zero bytes.
			if (ExtUserPrmDataConst.Count == 0 && ExtUserPrmDataRef.Count == 0 && UserPrmData != null)
				return UserPrmData;
			return BuildUserPrmData(ExtUserPrmDataConst, ExtUserPrmDataRef, UserPrmDataLen);
		}

		private ExtUserPrmDataConst Const(string index, string value)
		{
			// The index is the byte offset: Ext_User_Prm_Data_Const(2) = 0x01,0x02 puts 1 and 2
			// into bytes 2 and 3.
			return new ExtUserPrmDataConst(Number(index)) { data = Numbers(value).Select(n => (byte)n).ToArray() };
		}

		private ExtUserPrmDataRef Ref(string index, string value, int nLine)
		{
			ExtUserPrmDataRef r = new ExtUserPrmDataRef(Number(index)) { lRefNumber = Number(value) };
			_lines[r] = nLine;
			return r;
		}

		/// <summary>
		/// The next line without its comment, joined with the lines its '\' continues; null at the end.
		/// </summary>
		private static string ReadLogicalLine(TextReader reader, ref int nLine)
		{
			StringBuilder sb = null;
			while (true)
			{
				string line = reader.ReadLine();
				if (line == null)
				{
					if (sb != null)
						throw new GsdEndOfFileException();
					return null;
				}
				nLine++;
				line = StripComment(line).Trim();
				// A trailing backslash joins the next physical line, with a space in between. A
				// file that ends inside a continuation throws GsdEndOfFileException.
				bool continued = line.EndsWith("\\");
				if (continued)
					line = line.Substring(0, line.Length - 1);
				sb = (sb ?? new StringBuilder()).Append(line).Append(' ');
				if (!continued)
					return sb.ToString().Trim();
			}
		}

		private static string StripComment(string line)
		{
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				if (line[i] == '"')
					quoted = !quoted;
				else if (line[i] == ';' && !quoted)
					return line.Substring(0, i);
			}
			return line;
		}

		/// <summary>The quoted text at the start of the value, and what follows it.</summary>
		private static string Unquote(string value, out string rest)
		{
			value = (value ?? string.Empty).Trim();
			// Without a leading quote, the whole trimmed value is the text and rest is empty.
			// Without a closing quote, the whole value is returned, leading quote included.
			int end = value.StartsWith("\"") ? value.IndexOf('"', 1) : -1;
			if (end < 0)
			{
				rest = string.Empty;
				return value;
			}
			rest = value.Substring(end + 1);
			return value.Substring(1, end - 1);
		}

		private static bool IsNumber(string text)
		{
			return Regex.IsMatch(text.Trim(), @"^(0x[0-9A-Fa-f]+|-?\d+)$");
		}

		private static long Number(string text)
		{
			text = (text ?? string.Empty).Trim();
			long value;
			// "0x1F" gives 31 and "-5" gives -5; null, empty or any other text throws
			// INVALID_NUMBER.
			bool ok = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
				? long.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)
				: long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
			if (!ok)
				throw new GsdException(GsdErrorID.INVALID_NUMBER);
			return value;
		}

		private static IEnumerable<long> Numbers(string text)
		{
			// ToList parses every number at once, so a bad one throws while the current line is
			// being handled, not later when the list is used.
			return (text ?? string.Empty).Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(Number).ToList();
		}
	}
}
