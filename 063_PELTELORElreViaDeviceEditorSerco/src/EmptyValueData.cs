/*
 * A value with nothing in it: Value is null, Text is empty and every flag is false. One shared
 * instance is kept for reuse.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	internal class EmptyValueData : ValueData
	{
		public static readonly EmptyValueData Empty = new EmptyValueData();

		public override object Value
		{
			get { return null; }
		}

		public override string Text
		{
			get { return String.Empty; }
		}

		public override bool Toggleable
		{
			get { return false; }
		}

		public override bool Constant
		{
			get { return false; }
		}

		public override bool Forced
		{
			get { return false; }
		}
	}
}
