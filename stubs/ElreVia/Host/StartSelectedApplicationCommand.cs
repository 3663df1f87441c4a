// Stand-in for the host platform: "Start" on the application selected (in batch mode given by its guid).
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{a8c25d44-4b83-4d05-8bcb-574e64eae4a1}")]
    public class StartSelectedApplicationCommand : StartActiveApplicationCommand
    {
    }
}
