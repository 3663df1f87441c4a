// Stand-in for the host platform: the services of the language model.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILMServiceProvider
    {
        IPreCompileSmartCodingService PreCompileSmartCodingService { get; }

        ILanguageModelConfigurationService ConfigurationService { get; }
    }
}
