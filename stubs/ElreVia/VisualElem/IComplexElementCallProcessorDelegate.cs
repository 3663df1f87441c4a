// Stand-in for the host platform: tells the converted code's processing which instances are complex element calls.
namespace _3S.ElreVia.VisualElem
{
    public interface IComplexElementCallProcessorDelegate
    {
        bool IsValidInstance(ref object obj);
    }
}
