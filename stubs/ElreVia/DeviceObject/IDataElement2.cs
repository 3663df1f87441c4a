// Stand-in for the host platform: a data element that tells whether it has an IEC base type.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDataElement2 : IDataElement
    {
        /// <summary>Whether the element names its IEC type (BaseType).</summary>
        bool HasBaseType { get; }
    }
}
