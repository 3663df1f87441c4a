/*
 * Distinguishes input from output for mappings; only these two values exist.
 */
namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings
{
    public enum MappingDirection
    {
        Input,
        Output
    }
}
