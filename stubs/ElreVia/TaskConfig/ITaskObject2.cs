// Stand-in for the host platform: one version of the TaskObject interface.
namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskObject2 : ITaskObject
    {
        bool Implicit { get; set; }

        bool WithinSPSTimeSlicing { get; set; }
    }
}
