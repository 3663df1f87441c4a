// Stand-in for the host platform: one version of the Parameter interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameter4 : IParameter3
    {
        /// <summary>Whether the parameter goes to the device with a download.</summary>
        void SetDownload(bool bDownload);
    }
}
