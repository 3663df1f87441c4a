/*
 * A startup parameter with an id, kind, title, data type, order, a value and its string forms, and
 * the underlying device parameter.
 */
using _3S.ElreVia.DeviceObject;

namespace FenveZa.OfflineCyclicData.StartupParameters
{
    public interface IStartupParameter
    {
        long Id { get; }

        ParameterType ParameterType { get; }

        string Title { get; set; }

        string DataType { get; set; }

        int Order { get; set; }

        string ValueString { get; }

        string HexToDecimalValueString { get; }

        IParameter18 BaseParameter { get; }
        
        IStartupParameterValue Value { get; set; }
    }
}
