using System;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>What stays the same of a generated function block from build to build: its guid, and the name it was given.</summary>
	internal class GenericFbDescription
	{
		internal GenericFbDescription(Guid gdPou)
		{
			PouGuid = gdPou;
		}

		internal Guid PouGuid { get; }

		internal string FbName { get; set; }
	}
}
