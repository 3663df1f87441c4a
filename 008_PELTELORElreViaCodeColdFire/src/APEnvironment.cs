using PELTELOR.ElreVia.Core.AgentPersistence.Aps.ObjectDataAccess;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.CodeColdFire
{
    //static accessor for all frequently used static objects in AP and this assembly
    static class APEnvironment
    {
        //static accessor for ICompilerVersionManager6
        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return s_bag.Value.CompilerVersionMgrProvider.Value;
            }
        }
        static Lazy<DependencyBag> s_bag =
            new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Receives its dependencies from the component model when constructed; the version manager
    /// comes from a shared single-instance provider.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        public void InjectionComplete()
        { }
        //dependant instances
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
    }

}
