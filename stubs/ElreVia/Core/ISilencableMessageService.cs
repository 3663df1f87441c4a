// Stand-in for the host platform: a message service that can answer every prompt with its default.
namespace _3S.ElreVia.Core
{
    public interface ISilencableMessageService
    {
        bool Silent { get; set; }
    }
}
