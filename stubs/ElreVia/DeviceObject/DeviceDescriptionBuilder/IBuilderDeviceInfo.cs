// Stand-in for the host platform: name, vendor and files of a device of a description being built.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderDeviceInfo : IBuilderAddCustomType
    {
        void AddCategory(int nCategory);
        /// <summary>Names a file of the description under a key, e.g. the source file it was converted from.</summary>
        void AddFileRef(string stKey, IBuilderFileRef file);
    }
}
