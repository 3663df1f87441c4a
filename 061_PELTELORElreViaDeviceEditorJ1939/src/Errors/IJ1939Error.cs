using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    /// <summary>
    /// Extends IMessage4 with two read-only members for J1939 editor errors.
    /// </summary>
    public interface IJ1939Error : Core.Messages.IMessage4
    {
        string LanguageModel { get; }

        bool CompileMessage { get; }
    }
}
