namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>The attributes of the generated code.</summary>
	internal static class Attributes
	{
		/// <summary>
		/// The attributes a visualization's block carries so that a frame that references it can check at build time that
		/// it was built from the same interface and profile (attributes whose name holds the value).
		/// </summary>
		internal static class GeneratedVisuAttributes
		{
			internal static string GetInterfaceChecksumAttribute(uint checksum)
			{
				return "visuattr_interfacechecksum_" + checksum.ToString("X8");
			}

			internal static string GetProfileCompatibilityAttribute(int nProfileCompatibilityId)
			{
				return "visuattr_profilecompatibility_" + nProfileCompatibilityId;
			}
		}
	}

	/// <summary>The attributes of the type nodes of the elements' descriptions that the code generation reads.</summary>
	internal static class CommonAttributes
	{
		/// <summary>The node is a parameter of a frame's interface: the variable to generate is named in VariableNameToGenerate.</summary>
		internal const string IsFrameInterfaceParameter = "IsFrameInterfaceParameter";
	}
}
