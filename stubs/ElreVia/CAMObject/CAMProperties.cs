// Stand-in for the host platform: the compile properties of a cam.
namespace _3S.ElreVia.CAMObject
{
    public class CAMProperties : ICAMProperties
    {
        public CAMCompileType CompileType { get; set; } = CAMCompileType.Polynomial;

        public int Points { get; set; } = 256;

        public CAMProperties Copy() => (CAMProperties)MemberwiseClone();
    }
}
