namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// Hands out the names of the instances that the generated visu FB declares for its elements, each name
	/// used once.
	/// </summary>
	internal interface IUniqueNameProvider
	{
		/// <summary>The base name itself while it is free, else the base name with a number appended.</summary>
		string GetUniqueName(string stBaseName);
	}
}
