/*
 * Pairs the host's create arguments with an element factory and a message collector, each made
 * once per instance. The assembly object factory and global context start null, and callers set
 * them after construction.
 */
using _3S.ElreVia.ConvertedIECCode;
using _3S.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
	/// <summary>The host's arguments to make a visualization, with what the plug-in makes its elements with.</summary>
	internal class VisualisationFactoryCreateArguments
	{
		internal VisualisationFactoryCreateArguments(IVisualisationFactoryCreateArguments createArguments)
		{
			CreateArguments = createArguments;
		}

		internal IVisualisationFactoryCreateArguments CreateArguments { get; }

		internal ElementObjectFactory ElementObjectFactory { get; } = new ElementObjectFactory();

		internal VisuMessageManager VisuMessageManager { get; } = new VisuMessageManager();

		/// <summary>
		/// The constructor leaves this null. Anything that reads it before a caller sets it gets
		/// null.
		/// </summary>
		internal IVisuGeneratedAssemblyObjectFactory VisuAssemblyObjectFactory { get; set; }

		internal IGlobalContext GlobalContext { get; set; }
	}
}
