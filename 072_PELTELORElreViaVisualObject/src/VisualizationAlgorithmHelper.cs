using System;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>Finds a visualization by the name an application refers to it by, through the host's search.</summary>
	internal class VisualizationAlgorithmHelper
	{
		private readonly IVisualObjectSearchAlgorithms2 _algorithms = APEnvironment.CreateVisualObjectSearchAlgorithms();

		public bool FindVisualization(string stName, int nProjectHandle, Guid gdApplication, out int nVisuProjectHandle, out Guid gdVisuObject) =>
			_algorithms.FindVisualization(stName, nProjectHandle, gdApplication, out nVisuProjectHandle, out gdVisuObject);
	}
}
