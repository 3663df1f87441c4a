using _3S.ElreVia.Core.Messages;

namespace FenveZa.MachineControlStudio.Common.ElreviaTypes
{
    /// <summary>
    /// The message category of the maker's own messages (ICTMessage) in the host's message view.
    /// </summary>
    public interface ICTMessageCategory : IMessageCategory
    {
    }
}
