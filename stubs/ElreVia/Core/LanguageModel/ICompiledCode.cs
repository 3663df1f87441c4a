// Stand-in for the host platform: the compiled code of a POU.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompiledCode
    {
        /// <summary>Where the code lies.</summary>
        IDataLocation Location { get; }

        int CodeSize { get; }

        /// <summary>Writes the code's bytes.</summary>
        void GetCode(System.IO.BinaryWriter writer);
    }
}
