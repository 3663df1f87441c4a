// Stand-in for the host platform: one part of the device description builder.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameterSection
    {
        /// <summary>A parameter of the section.</summary>
        IBuilderParameter AddParameter(long lParameterId, string stType, IBuilderStringRef name, IBuilderValueType value);
    }
}
