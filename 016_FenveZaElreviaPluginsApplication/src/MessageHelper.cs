using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    internal class MessageHelper
    {
        internal static System.Guid BuildCategoryGuid
        {
            get
            {
                return MessageCategoryGuids.Elrevia.CompilerMessageCategory;
            }
        }

        /// <summary>
        /// Adds a message to the build messages category
        /// </summary>
        /// <param name="category">the category you want the error to appear in</param>
        /// <param name="message">The error message</param>
        /// <param name="severity">The severity of the error</param>
        internal static void AddMessage(
            System.Guid category,
            string message,
            Severity severity)
        {
            // A category that cannot be created, or a null message, means the message is dropped
            // silently rather than raising an error.
            IMessageCategory cat = CoreHelper.CreateMessageCategoryInstanceSafe(category);
            
            if (cat == null || message == null) 
            {
                return;
            }

            AddMessage(cat, message, severity);
        }

        internal static void AddMessage(
            IMessageCategory category,
            string message,
            Severity severity)
        {
            if (category == null || message == null)
            {
                return;
            }

            // Add a message so the build warning gets spotted
            ICTMessage messageObj = ComponentManager.Singleton.InstanceFactory.CreateInstance<ICTMessage>(
                ObjectGuids.Mcs.MessageType,
                new NewestVersionConstraint());
            messageObj.Severity = severity;
            messageObj.Text = message;
            SystemInstances.MessageStorage.AddMessage(category, messageObj);
        }
    }
}
