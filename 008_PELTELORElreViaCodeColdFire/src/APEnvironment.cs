// using _3S.ElreVia.Core.AgentPersistence.Aps.ObjectDataAccess; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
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
