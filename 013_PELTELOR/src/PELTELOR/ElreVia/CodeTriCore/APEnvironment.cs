/*
 * Gives static access to a compiler version manager and a target settings provider. The first read
 * of either property builds one DependencyBag, and its constructor has the component model fill
 * the bag's attributed provider properties. Each read then returns that provider's current Value.
 */
using System;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.CodeTriCore
{
	static class APEnvironment
	{
		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		/// <summary>
		/// Lazy in its default mode builds the bag at most once, even when the first reads happen
		/// at the same time.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = 
			new Lazy<DependencyBag>(() => { return new DependencyBag(); });
	}

	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			_3S.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider
		{
			get;
			private set;
		}
	}
}
