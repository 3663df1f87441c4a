// Stand-in for the host platform: a variable written to the controller.
namespace _3S.ElreVia.Core.Online
{
    public class Variable
    {
    }
}
