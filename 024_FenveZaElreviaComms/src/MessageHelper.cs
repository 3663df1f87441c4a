/*
 * Creates messages through the component instance factory and adds them to the shared message
 * storage, under either the compiler category or the trip category. LogBuildMessage posts build
 * output with an optional short-time prefix. AddGatewayMessage and AddTripMessage post to the trip
 * category with a full date-time prefix, and ClearTripLog empties that same category.
 */
using System;

using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Components;

using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.Comms
{
    internal class MessageHelper
    {
        /// <summary>
        /// With includeTime the text becomes the short time, then " : ", then the text. The time
        /// format follows the current culture, for example "14:05 : Build started".
        /// </summary>
        internal static void LogBuildMessage(string text, Severity severity, bool includeTime = true)
        {
            // The newest registered version of the message type is requested, so each call builds
            // a fresh message object.
            var message = ComponentManager.Singleton.InstanceFactory.CreateInstance<ICTMessage>
                (ObjectGuids.Mcs.MessageType, new NewestVersionConstraint());
            message.Text = includeTime ? string.Format("{0} : {1}", DateTime.Now.ToShortTimeString(), text) : text;
            message.Severity = severity;

            _3S.ElreVia.Core.SystemInstances.MessageStorage.AddMessage(CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Elrevia.CompilerMessageCategory), message);
        }

        internal static void AddGatewayMessage(string text)
        {
            IMessageCategory category = CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Mcs.TripMessageCategory);
            // If the trip category cannot be created, the message is dropped silently and nothing
            // is stored.
            if (category == null)
                return;

            ICTMessage message = ComponentManager.Singleton.InstanceFactory.CreateInstance<ICTMessage>(ObjectGuids.Mcs.MessageType, new NewestVersionConstraint());
            // The prefix is the full current date and time in the current culture's default
            // format, unlike the short time used for build messages.
            message.Text = string.Format("{0} : {1}", DateTime.Now, text);
            // Gateway messages always go into the trip category at Error severity.
            message.Severity = Severity.Error;

            _3S.ElreVia.Core.SystemInstances.MessageStorage.AddMessage(category, message);
        }
        /// <summary>
        /// Adds a 'trip' message to the 'Messages - All' category
        /// </summary>
        /// <param name="text">Message text</param>
        /// <param name="clear">true if this is a clear message ; false if it is a trip message</param>
        internal static void AddTripMessage(string text, bool clear = false)
        {
            IMessageCategory category = CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Mcs.TripMessageCategory);
            if (category == null)
                return;

            ICTMessage message = ComponentManager.Singleton.InstanceFactory.CreateInstance<ICTMessage>(ObjectGuids.Mcs.MessageType, new NewestVersionConstraint());
            message.Text = string.Format("{0} : {1}", DateTime.Now, text);
            // A clear message is stored as Information and a trip message as Warning, so the two
            // can be told apart in the same category.
            message.Severity = clear ? Severity.Information : Severity.Warning;

            _3S.ElreVia.Core.SystemInstances.MessageStorage.AddMessage(category, message);
        }
        /// <summary>
        /// Clears the 'trip' log messages
        /// </summary>
        internal static void ClearTripLog()
        {
            // Every message in the trip category is removed, including those added by
            // AddGatewayMessage.
            _3S.ElreVia.Core.SystemInstances.MessageStorage.ClearMessages(CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Mcs.TripMessageCategory));
        }
    }
}
