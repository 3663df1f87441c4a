// Stand-in for the host platform: the tags of a device's answer to a service request, one after the other.
namespace _3S.ElreVia.Core.Online
{
    public interface IServiceTagEnumerator : System.Collections.Generic.IEnumerator<IServiceTagReader>
    {
    }
}
