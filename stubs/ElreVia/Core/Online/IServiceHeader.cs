// Stand-in for the host platform: the header of a service answer.

namespace _3S.ElreVia.Core.Online
{
    public interface IServiceHeader
    {
        ushort CommandGroup { get; }

        ushort Command { get; }

        /// <summary>The tag that marks the start of a header.</summary>
        ushort HeaderTag { get; }

        /// <summary>The length of the header in bytes.</summary>
        ushort Length { get; }

        uint DeviceSessionId { get; }

        /// <summary>The length of the content after the header.</summary>
        uint ContentLength { get; }
    }
}
