// Stand-in for the host platform: gives the hotkeys a visualization holds (none for any other object).
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    public class HotkeysConfigurationProvider : IHotkeysConfigurationProvider
    {
        public IHotkeysConfiguration GetHotkeysConfiguration(IObject obj) => (obj as IVisualObject4)?.Hotkeys;
    }
}
