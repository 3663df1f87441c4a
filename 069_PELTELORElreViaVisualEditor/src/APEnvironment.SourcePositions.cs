using _3S.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The host services that the editor asks for when it selects a position of a message (VisualEditor.SelectionAndCommands.cs).</summary>
	internal static partial class APEnvironment
	{
		/// <summary>The XY chart's configurator: which positions of a chart lie on its configuration pages.</summary>
		public static _3S.ElreVia.VisualElem.IXYChartConfigurator2 XYChartConfigurator => s_bag.Value.XYChartConfiguratorProvider.Value;
	}

	internal partial class DependencyBag
	{
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.VisualElem.IXYChartConfigurator2> XYChartConfiguratorProvider { get; private set; }
	}
}
