// Stand-in for the host platform: one version of the LanguageModelManager interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager
    {
        /// <summary>A converter to IEC literals; without bWithoutTypePrefix they carry their type ("LREAL#1.5").</summary>
        IConverterToIEC GetConverterToIEC(bool bPlcFloat, bool bWithoutTypePrefix, DisplayMode displayMode);

        IConverterFromIEC GetConverterFromIEC();
    }
}
