// Stand-in for the host platform: a bit section of a safety configuration component.
namespace _3S.ElreVia.DeviceObject
{
    public class Section
    {
        /// <summary>In bits.</summary>
        public uint Offset { get; set; }

        /// <summary>In bits.</summary>
        public uint Length { get; set; }
    }
}
