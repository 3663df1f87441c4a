/*
 * Extends the platform message interface with a language model name and a flag that marks compile
 * messages.
 */
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    public interface IJ1939Error : _3S.ElreVia.Core.Messages.IMessage4
    {
        string LanguageModel { get; }

        bool CompileMessage { get; }
    }
}
