using System;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The compare's snippet providers the visualizations' compare takes from the element model.</summary>
	internal static partial class APEnvironment
	{
		/// <summary>The diff of an element's input actions (the element model's, created by its type).</summary>
		public static _3S.ElreVia.ProjectCompare.IDiffGenericSnippetProvider CreateInputActionsFromVisuElementDiffSnippetProvider() =>
			(_3S.ElreVia.ProjectCompare.IDiffGenericSnippetProvider)_3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(InputActionsFromVisuElementDiffSnippetProviderType);

		/// <summary>The diff of a hotkey's input action (the element model's, created by its type).</summary>
		public static _3S.ElreVia.VisualElem.IInputActionFromHotkeysDiffSnippetProvider CreateInputActionsFromHotkeysDiffSnippetProvider() =>
			(_3S.ElreVia.VisualElem.IInputActionFromHotkeysDiffSnippetProvider)_3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(InputActionsFromHotkeysDiffSnippetProviderType);

		private static readonly Guid InputActionsFromVisuElementDiffSnippetProviderType = new Guid("{E3C699C5-8DA2-41D9-9E75-37D3EFB9B755}");

		private static readonly Guid InputActionsFromHotkeysDiffSnippetProviderType = new Guid("{3DFD2224-8690-4496-B5F4-764241F03952}");
	}
}
