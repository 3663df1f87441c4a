/*
 * Extends the edit-control command with a flags word that follows the base fields in the stream.
 * Bit 1 masks typed characters with '*'. Bit 2 makes the initial value and the committed text
 * two-byte strings, which changes the encoding and the commit flag sent by the base class.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{3B864E4B-8E62-409d-B6A1-FA415D8D7521}")]
	public class OpenEditControlWithFlagsCommand : OpenEditControlCommand
	{
		private bool _bPassword;
		private bool _bWString;

		public OpenEditControlWithFlagsCommand() : base()
		{
		}

		public OpenEditControlWithFlagsCommand(ReadHelper rh) : base(rh)
		{
			ushort wFlags = rh.ReadWord();
			_bPassword = (wFlags & 1) == 1;
			_bWString = (wFlags & 2) == 2;
		}

		protected override char PasswordChar
		{
			get
			{
				if (_bPassword)
					return '*';
				return base.PasswordChar;
			}
		}

		protected override bool IsWString
		{
			get
			{
				return _bWString;
			}
		}
	}
}
