/*
 * Holds the shared target settings and compiler version providers. The constructor asks the
 * component model singleton to fill the marked properties, whose private setters leave injection
 * as their only source, and InjectionComplete does nothing afterwards.
 */
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.CodeRX
{
	internal class DependencyBag : IDependencyInjectable
	{
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider
		{
			get;
			private set;
		}

		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete()
		{
		}
	}
}
