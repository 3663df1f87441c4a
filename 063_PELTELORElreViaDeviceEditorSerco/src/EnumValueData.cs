/*
 * Holds an enumeration entry as its display text and its index. Value returns the index boxed as
 * an int, and Index returns it unboxed. All three flags are false.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	internal class EnumValueData : ValueData
	{
		private string _stValue;
		private int _nIndex;

		public EnumValueData(string stValue, int nIndex)
		{
			_stValue = stValue;
			_nIndex = nIndex;
		}

		public override bool Constant
		{
			get	{ return false;}
		}

		public override bool Forced
		{
			get	{ return false;}
		}

		public override string Text
		{
			get { return _stValue;}
		}

		public override bool Toggleable
		{
			get	{ return false; }
		}

		public override object Value
		{
			get {return _nIndex;}
		}

		public int Index
		{
			get { return _nIndex; }
		}
	}
}
