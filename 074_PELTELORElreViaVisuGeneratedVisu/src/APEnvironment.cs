/*
 * Gives this part the host's visual element repository, and makes visual source positions and
 * online variable reference argument factories. The repository comes through a DependencyBag that
 * is built lazily on first access. Its constructor has the component model inject a shared
 * provider. The two factory methods work differently: on each call, they ask the component manager
 * for a new instance of the type that a fixed Guid names.
 */
using System;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.LanguageModel.OnlineValues;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisuGenerated
{
	/// <summary>The host's services this part uses, injected on first use.</summary>
	internal static class APEnvironment
	{
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IVisualElementRepository VisualElementRepository => s_bag.Value.VisualElementRepositoryProvider.Value;

		/// <summary>A position in a visualization (the visualization object's, 072).</summary>
		public static IVisualSourcePosition2 CreateVisualSourcePosition() =>
			ComponentManager.Singleton.CreateInstance<IVisualSourcePosition2>(VisualSourcePositionType);

		public static IOnlineVarRefCreateArgumentsFactory CreateOnlineVarRefCreateArgumentsFactory() =>
			ComponentManager.Singleton.CreateInstance<IOnlineVarRefCreateArgumentsFactory>(OnlineVarRefCreateArgumentsFactoryType);

		private static readonly Guid VisualSourcePositionType = new Guid("{7A3E5C19-2B84-4D6F-9E01-C85B4A2D3F67}");

		private static readonly Guid OnlineVarRefCreateArgumentsFactoryType = new Guid("{5E0C2B7A-94D1-4F36-8A2E-1C7B3D9F6E04}");
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// This injects the provider marked below. The repository property reaches it only
			// after this constructor has run.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisualElementRepository> VisualElementRepositoryProvider { get; private set; }
	}
}
