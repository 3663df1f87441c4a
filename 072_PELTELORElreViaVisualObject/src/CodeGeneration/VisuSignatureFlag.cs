namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>How a generated GVL is linked into the application: LinkAlways, also where nothing references it.</summary>
	internal enum VisuSignatureFlag
	{
		None,
		LinkAlways
	}
}
