/*
 * Declares the handler signature for events carrying DeviceControlEventArgs and a sender.
 */
namespace FenveZa.OfflineCyclicData.Controls.Links
{
    public delegate void DeviceControlEventHandler(object sender, DeviceControlEventArgs e);
}
