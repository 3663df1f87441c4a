using System;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>An input action that the integrated visualization executes failed; the message says why.</summary>
	public class IntegratedVisuInputActionException : Exception
	{
		public IntegratedVisuInputActionException(string stMessage)
			: base(stMessage)
		{
		}
	}
}
