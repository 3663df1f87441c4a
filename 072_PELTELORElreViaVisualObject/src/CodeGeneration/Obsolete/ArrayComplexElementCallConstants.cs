/*
 * Names the integer selectors that generated ElementCall code switches on through dwFlags.
 */
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	public sealed class ArrayComplexElementCallConstants
	{
		public const int INITIALIZE = 0;
		public const int REGISTER = 1;
		public const int UNREGISTER = 2;
		public const int UPDATE = 3;

		private ArrayComplexElementCallConstants() { }
	}
}
