using System;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	/// <summary>What the visual manager's count of used variables works in: the language model it fills and the manager (VMO).</summary>
	internal class UsedVisualizationVariablesContext
	{
		internal UsedVisualizationVariablesContext(LanguageModelHelper lmh, Guid applicationGuid, int nProjectHandle, Guid vmoGuid)
		{
			VmoGuid = vmoGuid;
		}

		/// <summary>The visual manager object's guid.</summary>
		internal Guid VmoGuid { get; }
	}
}
