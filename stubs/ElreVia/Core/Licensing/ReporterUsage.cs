// Stand-in for the host platform: when missing licences are reported.
namespace _3S.ElreVia.Core.Licensing
{
    public enum ReporterUsage
    {
        ApplicationStart,
        PlugInLoad,
    }
}
