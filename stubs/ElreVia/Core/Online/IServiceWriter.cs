// Stand-in for the host platform: a service request to a device, written as it is (its bytes).
using System.IO;

namespace _3S.ElreVia.Core.Online
{
    public interface IServiceWriter
    {
        int AvailableBytes { get; }

        int MaxContentSize { get; }

        IComplexNodeWriter Parent { get; }

        int Size { get; }

        void WriteTo(BinaryWriter writer);
    }
}
