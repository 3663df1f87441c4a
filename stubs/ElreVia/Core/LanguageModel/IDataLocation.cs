// Stand-in for the host platform: where data lies: at an offset in a data area, or relative to a pointer register.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IDataLocation
    {
        bool IsRelativ { get; }

        bool IsBitLocation { get; }

        int Offset { get; }

        ushort Area { get; }

        /// <summary>The same area and offset.</summary>
        bool IsEqual(IDataLocation other);
    }
}
