// Stand-in for the host platform: one version of the Builder interface.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder2 : IBuilder
    {
        /// <summary>The device of the description.</summary>
        IBuilderDevice2 CreateDevice2(IBuilderDeviceIdentification identification, IBuilderDeviceInfo info);

        /// <summary>A module that can be plugged below the description's device; its identification is the device's with the module id.</summary>
        IBuilderModuleDevice AddModuleDevice(string stModuleId, IBuilderDeviceInfo info);
        /// <summary>The device of the description; a hidden one is not offered in the catalogue.</summary>
        IBuilderDevice2 CreateDevice2(bool bHidden, IBuilderDeviceIdentification identification, IBuilderDeviceInfo info);
        /// <summary>A bit field type over the base type ("std:BYTE"), named as the parameters' types name it.</summary>
        IBuilderBitfieldType AddBitfieldType(string stName, string stBaseType);
        /// <summary>The name, or the name with a number, that no type of the description has yet.</summary>
        string GetNewUniqueTypeName(string stName);
        /// <summary>The namespaces the description's strings, types and files are given in.</summary>
        void SetStringsNamespace(string stNamespace);
        void SetTypesNamespace(string stNamespace);
        void SetFilesNamespace(string stNamespace);
    }
}
