// Stand-in for the host platform: a connection between two pins of a CFC chart.
namespace _3S.ElreVia.CFCObject
{
    public interface ICFCConnection
    {
        object SourcePin { get; }

        object DestinationPin { get; }
    }
}
