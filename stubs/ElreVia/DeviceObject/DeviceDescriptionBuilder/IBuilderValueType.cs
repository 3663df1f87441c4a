// Stand-in for the host platform: a typed value of a description being built.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderValueType
    {
        /// <summary>An IEC literal; a structure's as "(a:=1, b:=[1,2])".</summary>
        void SetDefaultValue(string stValue);
        /// <summary>The default of one element of a structure value.</summary>
        void AddElementValue(string stElement, string stValue);
        /// <summary>The value of one element of a structure value that is itself a structure.</summary>
        void AddElementValue(string stElement, IBuilderValueType value);
    }
}
