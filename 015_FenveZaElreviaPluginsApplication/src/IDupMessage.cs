/*
 * Adds Text and Severity to a message as write-only properties, so this interface can set them but
 * never read them back.
 */
using _3S.ElreVia.Core.Messages;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public interface IDupMessage : ICTMessage
    {
        string Text { set; }

        Severity Severity { set; }
    }
}
