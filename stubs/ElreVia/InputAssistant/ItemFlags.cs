// Stand-in for the host platform: the flags of an input-assistant item.
namespace _3S.ElreVia.InputAssistant
{
    public enum ItemFlags
    {
    }
}
