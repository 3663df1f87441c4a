// Stand-in for the host platform: what a relative data location is relative to.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum DataLocationFlag
    {
        InstancePointerRelativ,
        FrameRelativ,
    }
}
