using _3S.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
	/// <summary>A visualization of converted code, to which its elements' objects are mapped.</summary>
	internal class VisualisationIec : IVisualisationIEC
	{
	}
}
