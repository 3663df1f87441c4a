using _3S.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.VisualObject
{
	internal static partial class APEnvironment
	{
		/// <summary>The host's language-model utilities (the text lists' IDs are parsed through them).</summary>
		public static _3S.ElreVia.LanguageModelUtilities.ILanguageModelUtilities LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;
	}

	internal partial class DependencyBag
	{
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ElreVia.LanguageModelUtilities.ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }
	}
}
