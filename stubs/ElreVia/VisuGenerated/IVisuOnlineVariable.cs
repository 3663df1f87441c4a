// Stand-in for the host platform: a variable of the running application as the integrated visualization reads it.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisuOnlineVariable
    {
        object GetValue(object globalContext);
    }
}
