// Stand-in for the host platform: one part of the device description builder.

using System.Xml;

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameter2 : IBuilderParameter
    {
        void SetAttributeFunctional(bool bFunctional);

        void SetAttributeDiag(DiagType diag);

        /// <summary>A custom type of the parameter, as its text or its XML.</summary>
        void AddCustomType(string stCustomType);

        void AddCustomType(XmlElement customType);
    }
}
