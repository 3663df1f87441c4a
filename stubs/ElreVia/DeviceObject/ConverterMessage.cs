// Stand-in for the host platform: one message of a device description converter.
namespace _3S.ElreVia.DeviceObject
{
    public class ConverterMessage
    {
        public ConverterMessage(DeviceDescriptionMessageSeverity severity, string stMessage, string stDetails)
        {
            Severity = severity;
            Message = stMessage;
            Details = stDetails;
        }

        public DeviceDescriptionMessageSeverity Severity { get; }

        public string Message { get; }

        public string Details { get; }

        public override string ToString() => Severity + ": " + Message + (string.IsNullOrEmpty(Details) ? "" : " (" + Details + ")");
    }
}
