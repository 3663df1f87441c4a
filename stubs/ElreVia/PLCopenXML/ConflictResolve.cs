// Stand-in for the host platform: what a PLCopen XML import does with an object that exists already.
namespace _3S.ElreVia.PLCopenXML
{
    public enum ConflictResolve
    {
        OverwriteObject,
        SkipObject,
        Abort,
    }
}
