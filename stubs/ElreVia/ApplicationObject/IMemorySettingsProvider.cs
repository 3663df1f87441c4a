// Stand-in for the host platform: an object that gives an application its memory settings.
namespace _3S.ElreVia.ApplicationObject
{
    public interface IMemorySettingsProvider
    {
        void UpdateMemorySettings(IMemorySettings memorySettings);
    }
}
