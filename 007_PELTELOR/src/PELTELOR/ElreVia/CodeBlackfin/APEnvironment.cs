/*
 * Lazily builds one shared dependency bag on first access and hands out the compiler version
 * manager taken from its injected provider.
 */
using _3S.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.CodeBlackfin
{
    static class APEnvironment
    {
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #region Accessing injected shared instances
        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }
        #endregion
    }
}
