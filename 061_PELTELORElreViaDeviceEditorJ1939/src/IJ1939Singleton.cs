using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The system interface of the J1939 singleton: the buffers of the manager and ECU devices of
    /// the open projects, the language-model provider of the checks' compile errors and the handler
    /// that runs the checks.
    /// </summary>
    public interface IJ1939Singleton
    {
        IDeviceManagerBuffer J1939ManagerDeviceBuffer { get; }

        IDeviceManagerBuffer J1939ECUDeviceBuffer { get; }

        J1939LanguageModelProvider LanguageModelProvider { get; }

        J1939Notification NotificationHandler { get; }
    }
}
