// Stand-in for the host platform: the area of a direct variable (%I, %Q, %M).
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum DirectVariableLocation
    {
        Input,
        Output,
        Memory,
    }
}
