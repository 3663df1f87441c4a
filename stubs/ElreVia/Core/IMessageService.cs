// Stand-in for the host platform: one version of the MessageService interface.
namespace _3S.ElreVia.Core
{
    public interface IMessageService
    {
        /// <summary>Shows an error to the user.</summary>
        void Error(string stMessage, string stMessageKey);
    }
}
