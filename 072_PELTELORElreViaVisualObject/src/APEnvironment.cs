using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The host's services this part uses, injected on first use.</summary>
    internal static class APEnvironment
    {
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IObjectManager22 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static ICompilerVersionManager CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        /// <summary>The placeholder resolution of the type; null where no plug-in has it.</summary>
        public static ILibraryPlaceholderResolution TryCreateLibraryPlaceholderResolution(Guid resolverType) =>
            ComponentManager.Singleton.TryCreateInstance<ILibraryPlaceholderResolution>(resolverType);

        /// <summary>A new image pool search of the host.</summary>
        public static IImagePoolSearcher2 CreateImagePoolSearcher() => s_bag.Value.ImagePoolSearcherProvider.Create();

        /// <summary>A new position in a visualization, addressing no element yet.</summary>
        public static VisualSourcePosition CreateVisualSourcePosition() => new VisualSourcePosition();
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager22> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IImagePoolSearcher2> ImagePoolSearcherProvider { get; private set; }
    }
}
