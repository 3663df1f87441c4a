// Stand-in for the host platform: writes a device description; converters of other description
// formats fill it and let it write the host's form.
using System.IO;

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder
    {
        IBuilderStringRef AddStringRef(string stLanguage, string stIdentifier, string stText);

        /// <summary>A value of the IEC type; its default is the type's own until SetDefaultValue.</summary>
        IBuilderValueType CreateValueType(string stType);

        /// <summary>A structure type of the description, named as the parameters' types name it.</summary>
        IBuilderStructType AddStructType(string stName);

        /// <summary>A file that goes with the description (its content is taken now).</summary>
        IBuilderFileRef AddFileRef(string stLanguage, string stNamespace, string stIdentifier, string stFile);

        IBuilderDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);

        IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon);

        /// <summary>Writes the description once everything has been added.</summary>
        void BuildDeviceDescription(Stream stream);
    }
}
