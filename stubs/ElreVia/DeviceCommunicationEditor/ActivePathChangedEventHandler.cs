// Stand-in for the host platform: raised when the active path of a device has changed.
using System;

namespace _3S.ElreVia.DeviceCommunicationEditor
{
    public delegate void ActivePathChangedEventHandler(object sender, EventArgs e);
}
