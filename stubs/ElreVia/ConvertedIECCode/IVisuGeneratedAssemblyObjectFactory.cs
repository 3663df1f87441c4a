// Stand-in for the host platform: makes the structures of the converted code (of the assembly generated from it).
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IVisuGeneratedAssemblyObjectFactory
    {
        IVisuStructPoint CreateIVisuStructPoint(short x, short y, IGlobalContext globalContext);

        IVisuStructSimpleRectangle CreateIVisuStructSimpleRectangle(IVisuStructPoint upperLeft, IVisuStructPoint lowerRight, IGlobalContext globalContext);
    }
}
