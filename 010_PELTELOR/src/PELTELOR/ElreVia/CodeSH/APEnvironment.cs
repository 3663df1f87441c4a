/*
 * Exposes three host services (target settings, language model manager, compiler version manager)
 * as static properties that all resolve through one shared DependencyBag. The bag is built on the
 * first read of any property, and its constructor has the component model fill its provider
 * properties. Each property then reads the provider's Value on every call and does not keep the
 * service itself.
 */
using System;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.CodeSH
{
    /// <summary>
    /// Gives access to the services of the host that are used by the classes in this assembly.
    /// </summary>
    internal static class APEnvironment
    {
        public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
        public static ILanguageModelManager LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
        public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }

        //the bag is created and injected on first access
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds only the injected providers; every provider property is set by the injection run in
    /// the constructor, which must finish before APEnvironment reads them.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing the runtime type makes injection look at the attributed properties of this
            // class.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region IDependencyInjectable
        public void InjectionComplete() { }

        /// <summary>
        /// Shared = true asks for the host's shared instance of each provider, not a private copy.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
        #endregion
    }
}
