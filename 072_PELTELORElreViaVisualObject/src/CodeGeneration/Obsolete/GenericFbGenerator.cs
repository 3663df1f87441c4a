namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>Gives a generated function block what its description holds (its guid and name).</summary>
	internal static class GenericFbGenerator
	{
		internal static void AdaptFbToDescription(FbHelper fb, GenericFbDescription fbDesc)
		{
			fb.PouGuid = fbDesc.PouGuid;
			if (!string.IsNullOrEmpty(fbDesc.FbName))
				fb.Name = fbDesc.FbName;
		}
	}
}
