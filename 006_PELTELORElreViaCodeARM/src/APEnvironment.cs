using System;

using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.CodeARM
{
	/// <summary>
	/// Static environment of Assembler Plugin with Services and access to the defaults of the AProject.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// The target settings provider for this library.
		/// </summary>
		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get
			{
				// The dependency bag is created on first access to any of these properties, which
				// is when dependency injection runs.
				return s_bag.Value.TargetSettingsProviderProvider.Value;
			}
		}
		
		/// <summary>
		/// The Arm target settings provider for this library.
		/// </summary>
		public static CodeARMTargetSettingsProvider CodeARMTargetSettingsProvider
		{
			get
			{
				return s_bag.Value.CodeARMTargetSettingsProviderProvider.Value;
			}
		}

		/// <summary>
		/// The language model service provider this library uses.
		/// </summary>
		public static ILMServiceProvider LMServiceProvider
		{
			get
			{
				return s_bag.Value.LMServiceProviderProvider.Value;
			}
		}		
		
		/// <summary>
		/// The compiler version manager this library uses.
		/// </summary>
		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get
			{
				return s_bag.Value.CompilerVersionMgrProvider.Value;
			}
		}
		
		/// <summary>
		/// The target setting manager this library uses.
		/// </summary>
		public static ITargetSettingsManager2 TargetSettingsMgr
		{
			get
			{
				return s_bag.Value.TargetSettingsMgrProvider.Value;
			}
		}

		/// <summary>
		/// Lazy loaded dependency bag
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}
	
	/// <summary>
	/// Services that are needed in this library
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// All injected properties are filled in here, so the bag is usable as soon as its
			// construction returns.
			_3S.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}
		
		/// <summary>
		/// The target settings provider for this library.
		/// </summary>
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		/// <summary>
		/// The target settings provider for this library.
		/// </summary>
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<CodeARMTargetSettingsProvider> CodeARMTargetSettingsProviderProvider { get; private set; }
		
		/// <summary>
		/// The language model service provider this library uses.
		/// </summary>
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }
		
		/// <summary>
		/// The compiler version manager this library uses.
		/// </summary>
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
		
		/// <summary>
		/// The target setting manager this library uses.
		/// </summary>
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager2> TargetSettingsMgrProvider { get; private set; }
		
		/// <see cref="IDependencyInjectable.InjectionComplete"/>
		public void InjectionComplete() { } 
	}
}
