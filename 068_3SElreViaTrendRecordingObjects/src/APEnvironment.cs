/*
 * Host services reach this plug-in through static accessors backed by a lazily built
 * DependencyBag. On the first access of any member, the bag's constructor asks the component model
 * to fill its attributed provider properties. The engine, object manager, target settings and
 * position calculator come from shared providers and are read through Value. Trace manager packets
 * come from a non-shared provider through Create.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// The host services this plug-in uses. The dependency bag is built on first access, which is
	/// when dependency injection runs.
	/// </summary>
	internal static class APEnvironment
	{
		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static ITargetSettingsManager TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		public static ITraceEditorPositionCalculator EditorPositionCalculator
		{
			get { return s_bag.Value.EditorPositionCalculatorProvider.Value; }
		}

		/// <summary>
		/// A new, empty packet of the trace manager.
		/// </summary>
		public static ITraceMgrPacket CreateTraceMgrPacket()
		{
			return s_bag.Value.TraceMgrPacketProvider.Create();
		}

		/// <summary>
		/// Lazy uses its default thread-safe mode, so the bag, and the injection with it, is built
		/// only once even when threads race on first access; nothing is injected before then.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// The injection runs inside the constructor, so every provider property below is set
			// before the Lazy hands the bag to any accessor.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITraceEditorPositionCalculator> EditorPositionCalculatorProvider { get; private set; }

		/// <summary>
		/// Unlike the shared providers read through Value, this one carries no Shared flag and is
		/// read through Create by CreateTraceMgrPacket.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITraceMgrPacket> TraceMgrPacketProvider { get; private set; }

		/// <summary>
		/// Required by IDependencyInjectable; the bag needs no work after injection.
		/// </summary>
		public void InjectionComplete()
		{
		}
	}
}
