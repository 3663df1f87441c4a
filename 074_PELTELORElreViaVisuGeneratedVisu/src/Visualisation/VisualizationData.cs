using System.Collections.Generic;
using _3S.ElreVia.ConvertedIECCode;
using _3S.ElreVia.LanguageModel.OnlineValues;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
	/// <summary>The plug-in's data of a running visualization: which visualization each element object belongs to,
	/// and the factory of its online variables' arguments.</summary>
	public class VisualizationData
	{
		private readonly Dictionary<IVisualElementIEC, VisualisationIec> _mappings = new Dictionary<IVisualElementIEC, VisualisationIec>();

		public IOnlineVarRefCreateArgumentsFactory OnlineVarRefCreateArgumentsFactory { get; private set; }

		internal void AddMapping(IVisualElementIEC element, VisualisationIec visualisation)
		{
			_mappings[element] = visualisation;
		}

		internal void SetOnlineVarRefCreateArgumentsFactory(IOnlineVarRefCreateArgumentsFactory factory)
		{
			OnlineVarRefCreateArgumentsFactory = factory;
		}
	}
}
