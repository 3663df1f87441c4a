using System;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>A stored whole number of whatever integer type it was stored as (a value of a list read back).</summary>
	internal sealed class TypeSafeInteger
	{
		private readonly long _value;

		public TypeSafeInteger(object value)
		{
			if (!IsNumeric(value))
				throw new ArgumentException("Not an integer: " + value, nameof(value));
			_value = value is ulong ul ? unchecked((long)ul) : Convert.ToInt64(value);
		}

		/// <summary>The low 32 bits as a signed number (0xFF123456 gives a negative ARGB colour).</summary>
		public int AsInt => unchecked((int)_value);

		public uint AsUInt => unchecked((uint)_value);

		public static bool IsNumeric(object value)
		{
			return value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong;
		}
	}
}
