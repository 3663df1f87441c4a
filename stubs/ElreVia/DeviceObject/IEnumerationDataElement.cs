// Stand-in for the host platform: a data element whose value is one of named values.
namespace _3S.ElreVia.DeviceObject
{
    public interface IEnumerationDataElement : IDataElement
    {
        IEnumerationValue[] EnumerationValues { get; }

        /// <summary>The IEC value that the named value stands for.</summary>
        string GetValueForEnumeration(IEnumerationValue enumerationValue);
    }
}
