namespace _3S.ElreVia.CodeTIC28x
{
	/// <summary>
	/// Names the code generator's messages (Strings.resx); CodeTI.I18N reads them through the
	/// engine's resource manager.
	/// </summary>
	internal class Strings
	{
	}
}
