using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.VisualElem;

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

		/// <summary>Whether the input configuration has an input event with an action configured.</summary>
		internal static bool HasConfiguredInputByInputConfiguration(IInputConfiguration inputConfiguration)
		{
			return inputConfiguration?.InputEvents != null && inputConfiguration.InputEvents.Any(e => e.Actions != null && e.Actions.Length > 0);
		}

		/// <summary>
		/// Whether the pointer of a table's column is left unassigned: the column names no variable (its node carries
		/// the attribute OmitColumnVarAssign).
		/// </summary>
		internal static bool MustOmitColumnVarAssign(ITypeNode node)
		{
			return node?.Attributes != null && node.Attributes.HasAttribute("OmitColumnVarAssign");
		}

		/// <summary>The warning (at the position, where one is given) that the visualization style has no entry of that name.</summary>
		internal static IStatement CreateStyleEntryNotExistingWarning(LanguageModelHelper lmHelp, string stEntryName, IExprementPosition position)
		{
			return lmHelp.CreateMessageStatement(string.Format("The style entry {0} does not exist in the visualization style; the color set in the visualization is used.", stEntryName),
				Severity.Warning, position, position != null);
		}

		/// <summary>Removes the language model put for the POU of the description (its guid).</summary>
		internal static void RemoveLanguageModelOfFbDesc(Obsolete.GenericFbDescription fbDesc, int nProjectHandle) =>
			RemoveLanguageModelOfObject(nProjectHandle, fbDesc.PouGuid);

		/// <summary>Removes the language model put for the object (a POU of a model).</summary>
		internal static void RemoveLanguageModelOfObject(int nProjectHandle, System.Guid objectGuid) =>
			APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjectHandle, objectGuid);
	}
}
