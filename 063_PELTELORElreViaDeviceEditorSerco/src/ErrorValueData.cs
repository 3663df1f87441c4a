/*
 * Stands in place of a value to report an error. Value is null, and Text wraps the message in
 * angle brackets, so "timeout" shows as <timeout>. A null message is rejected.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	internal class ErrorValueData : ValueData
	{
		private string _stMessage;

		public ErrorValueData(string stMessage)
		{
			if (stMessage == null)
				throw new ArgumentNullException("stMessage");

			_stMessage = stMessage;
		}

		public override object Value
		{
			get	{ return null; }
		}

		public override string Text
		{
			get { return "<" + _stMessage + ">"; }
		}

		public override bool Toggleable
		{
			get	{ return false; }
		}

		public override bool Constant
		{
			get	{  return false; }
		}

		public override bool Forced
		{
			get	{ return false; }
		}
	}
}
