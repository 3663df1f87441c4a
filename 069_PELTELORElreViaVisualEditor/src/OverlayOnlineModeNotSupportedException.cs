using System;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The visualization cannot run in the editor's embedded browser (no browser could be launched).</summary>
	internal class OverlayOnlineModeNotSupportedException : Exception
	{
		public OverlayOnlineModeNotSupportedException(Exception inner)
			: base("The online mode in the embedded browser is not supported here: " + inner.Message, inner)
		{
		}
	}
}
