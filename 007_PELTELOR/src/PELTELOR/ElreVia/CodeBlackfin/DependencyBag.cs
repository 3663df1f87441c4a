/*
 * Holds dependencies filled in by the component model: the constructor asks the singleton injector
 * to populate this object's marked properties, such as the shared compiler version manager
 * provider that APEnvironment reads.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.CodeBlackfin
{
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region IDependencyInjectable Members

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<_3S.ElreVia.Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider
        {
            get;
            private set;
        }
        #endregion
    }
}
