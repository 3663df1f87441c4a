using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>What the visualization's code generation reads of the project's options, written from its callers.</summary>
	internal static class LanguageModelUtils
	{
		internal const string OPTION_KEY = "VisualObject";
		internal const string OPTION_NO_POOL_OBJECTS = "NoPoolObjects";

		/// <summary>
		/// Whether the project's visualizations create no pool objects (the project's option; the default where the
		/// project sets none).
		/// </summary>
		internal static bool GetNoPoolObjectsProjectSpecific(int nProjectHandle, bool bDefault)
		{
			IOptionKey key = SystemInstances.OptionStorage.GetRootKey(OptionRoot.Project);
			if (key == null || !key.HasSubKey(OPTION_KEY))
				return bDefault;
			key = key.OpenSubKey(OPTION_KEY);
			return key.HasValue(OPTION_NO_POOL_OBJECTS, typeof(bool)) ? (bool)key[OPTION_NO_POOL_OBJECTS] : bDefault;
		}

		/// <summary>Removes the language model put for the POU of the description (its guid).</summary>
		internal static void RemoveLanguageModelOfFbDesc(Obsolete.GenericFbDescription fbDesc, int nProjectHandle) =>
			RemoveLanguageModelOfObject(nProjectHandle, fbDesc.PouGuid);

		/// <summary>Removes the language model put for the object (a POU of a model).</summary>
		internal static void RemoveLanguageModelOfObject(int nProjectHandle, System.Guid objectGuid) =>
			APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjectHandle, objectGuid);
}
}
