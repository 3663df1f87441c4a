namespace PELTELOR.ElreVia.DeviceEditorSercos3.ExternalConverter
{
    /// <summary>
    /// A converter that another plug-in offers to the Sercos III import: it turns the safety part
    /// (CSoS application) of a device description into a safety device description file. The
    /// part's dependency bag collects all of them (none need be installed).
    /// </summary>
    public interface IExternalConverter
    {
        void GenerateDevice(string stFileName, string stDeviceName, string stSDDFile, string stApplicationName, uint uiInstanceNumber, out byte[] arrSafety);
    }

    /// <summary>
    /// A converter that also writes the safety parameter file and its configuration data.
    /// </summary>
    public interface IExternalConverter2 : IExternalConverter
    {
        void GenerateDevice(string stFileName, string stDeviceName, string stSDDFile, string stSDDFileIPar, string stApplicationName, uint uiInstanceNumber, out byte[] arrSafety, out byte[] arrConfig);
    }
}
