// Stand-in for the host platform: the data of the client that an element paints for.
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IVisuStructClientData
    {
    }
}
