using _3S.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The host's services the web visualization's download draws with: the offline renderer, the reduced target visualization's check, the styles.</summary>
    internal static partial class APEnvironment
    {
        /// <summary>A new offline renderer of the host (the paint buffer of a visualization, as the web visualization shows it).</summary>
        public static _3S.ElreVia.VisualEditor.IVisualizationRenderer CreateOfflineRenderer() => s_bag.Value.OfflineRendererProvider.Create();

        /// <summary>A new check of the reduced ("light") target visualization.</summary>
        public static _3S.ElreVia.VisualElem.ITargetVisuLight CreateTargetVisuLight() => s_bag.Value.TargetVisuLightProvider.Create();

        /// <summary>The host's visualization styles (the style an object is drawn in).</summary>
        public static _3S.ElreVia.VisualStyles.IStyleUtilities StyleUtilities => s_bag.Value.StyleUtilitiesProvider.Value;
    }

    internal partial class DependencyBag
    {
        [InjectSingleInstance]
        public ISingleInstanceProvider<_3S.ElreVia.VisualEditor.IVisualizationRenderer> OfflineRendererProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<_3S.ElreVia.VisualElem.ITargetVisuLight> TargetVisuLightProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<_3S.ElreVia.VisualStyles.IStyleUtilities> StyleUtilitiesProvider { get; private set; }
    }
}
