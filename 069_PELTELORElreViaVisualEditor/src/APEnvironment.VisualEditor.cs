using System;
using _3S.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The host services that the editor's own view (VisualEditor.cs and its VisualEditor.*.cs pieces) asks for, written from its calls.</summary>
	internal static partial class APEnvironment
	{
		/// <summary>The editor's own undo history (one for each editor).</summary>
		public static _3S.ElreVia.Core.Objects.IUndoManager CreateUndoMgr() => s_bag.Value.UndoMgrProvider.Create();

		/// <summary>The host's generic function API of an editor; null where the host has none.</summary>
		public static _3S.ElreVia.Core.Objects.IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() =>
			s_bag.Value.GenericInterfaceExtensionProvider.Create();

		/// <summary>What updates a table element's data array when its declaration changed; null where none is installed.</summary>
		public static _3S.ElreVia.VisualElem.ITableElementDataArrayUpdater CreateTwoDimensionalArrayComplexPropertyChangeListener() =>
			s_bag.Value.TableElementDataArrayUpdaterProvider.Create();

		public static _3S.ElreVia.VisualElem.ITableElementDataArrayUpdater CreateDataArrayComplexPropertyChangeListener() =>
			s_bag.Value.TableElementDataArrayUpdaterProvider.Create();

		/// <summary>What may forbid changing a generated object (none installed: nothing forbids it).</summary>
		public static System.Collections.Generic.IEnumerable<_3S.ElreVia.Core.Objects.IGeneratedObjectProtector> GeneratedObjectProtectors =>
			s_bag.Value.GeneratedObjectProtectorsProvider.Create();

		/// <summary>The type of the installed painter of generated elements; null: none installed.</summary>
		public static Type GeneratedAssemblyBasedOfflinePainterTypeOrNull =>
			s_bag.Value.OptionalGeneratedAssemblyBasedOfflinePainterProvider.Create()?.GetType();
	}

	internal partial class DependencyBag
	{
		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.Core.Objects.IUndoManager> UndoMgrProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<_3S.ElreVia.Core.Objects.IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<_3S.ElreVia.VisualElem.ITableElementDataArrayUpdater> TableElementDataArrayUpdaterProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<_3S.ElreVia.Core.Objects.IGeneratedObjectProtector> GeneratedObjectProtectorsProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<_3S.ElreVia.VisualElem.IGeneratedAssemblyBasedOfflinePainter> OptionalGeneratedAssemblyBasedOfflinePainterProvider { get; private set; }
	}
}
