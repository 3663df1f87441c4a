/*
 * Logs formatted network data messages into the platform's message storage under one category, and
 * answers whether errors or warnings are recorded there. Every Log call goes through LogMessage.
 * LogMessage drops enhanced messages unless enhanced logging is enabled, and posts the storage
 * write through an AsyncOperation created in the constructor. The write therefore runs on the
 * synchronization context that was current when the service was built. The Has queries read back
 * the same category, optionally filtered to messages tied to one object guid.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.OfflineCyclicData.Options;
using System;
using System.ComponentModel;
using System.Linq;

namespace FenveZa.OfflineCyclicData.Messages
{
    [TypeGuid("{AB92F95F-23C5-4DE3-A014-BADB7DD5B4DC}")]
    internal class CyclicMessageService : ICyclicMessageService
    {
        #region // Properties
        /// <summary>
        /// Same value as the TypeGuid on CyclicMessageCategory, used to create that category
        /// through the component manager.
        /// </summary>
        internal static Guid LinksBuildMessageCategoryGuid = new Guid(0xD6B37D55, 0x7CE6, 0x42F9, 0x84, 0x01, 0x17, 0x70, 0x5F, 0xC5, 0xDA, 0x7B);
        public IMessageCategory LinksBuildMessageCategory
        {
            get
            {
                // A new category instance is created on each access, and any failure yields null
                // instead of an exception.
                try { return ComponentManager.Singleton.CreateInstance<IMessageCategory>(LinksBuildMessageCategoryGuid); }
                catch (Exception) { return null; }
            }
        }

        private static IMessageCategory BuildMessageCategory
        {
            get
            {
                try { return ComponentManager.Singleton.CreateInstance<IMessageCategory>(MessageCategoryGuids.Elrevia.CompilerMessageCategory); }
                catch (Exception) { return null; }
            }
        }
        #endregion



        public void LogMessage(MessageType type, Severity serverity, Guid objectGuid, string format, params object[] args)
        {

            if (type == MessageType.Enhanced && !OptionManager.GetEnhancedLogging())
            {
                return;
            }

            // Post queues the work instead of running it inline, so a message may not yet be in
            // storage when LogMessage returns. string.Format also runs, and can throw, inside the
            // posted delegate rather than in the caller.
            _operation.Post(delegate
            {
                SystemInstances.MessageStorage.AddMessage(LinksBuildMessageCategory,
                    new CyclicMessage(string.Format(format, args), serverity, objectGuid));
            }, null);
        }

        public void LogWarning(Guid objectGuid, string format, params object[] args)
        {
            LogMessage(MessageType.Normal, Severity.Warning, objectGuid, format, args);
        }

        public void LogInfo(Guid objectGuid, string format, params object[] args)
        {
            LogMessage(MessageType.Normal, Severity.Information, objectGuid, format, args);
        }

        public void LogError(Guid objectGuid, string format, params object[] args)
        {
            LogMessage(MessageType.Normal, Severity.Error, objectGuid, format, args);
        }

        public void LogEnhanced(Guid objectGuid, string format, params object[] args)
        {
            LogMessage(MessageType.Enhanced, Severity.Information, objectGuid, format, args);
        }


        public bool HasErrors()
        {
            return Has(Severity.Error);
        }

        public bool HasErrors(Guid objectGuid, out string[] errors)
        {
           return Has(Severity.Error, objectGuid, out errors);
        }


        public bool HasWarnings()
        {
            return Has(Severity.Warning);
        }

        /// <summary>
        /// The out array holds warning texts despite its name.
        /// </summary>
        public bool HasWarnings(Guid objectGuid, out string[] errors)
        {
            return Has(Severity.Warning, objectGuid, out errors);
        }

        public void Clear()
        {
            // Removes only messages in this service's category; other categories are untouched.
            SystemInstances.MessageStorage.ClearMessages(LinksBuildMessageCategory);
        }

        public void Activate()
        {
            foreach (var view in SystemInstances.Engine.Frame.GetViews())
            {
            }
        }

        #region // Private Methods
        private bool Has(Severity severity)
        {
            var messages = SystemInstances.MessageStorage.GetMessages(LinksBuildMessageCategory, severity);
            // A null result from storage counts as no messages.
            return messages != null && messages.Any();
        }

        private bool Has(Severity severity, Guid guid, out string[] errors)
        {
            var msgs = new System.Collections.Generic.List<string>();
            var messages = SystemInstances.MessageStorage.GetMessages(LinksBuildMessageCategory, severity);
            if (messages != null)
            {
                foreach (var message in messages)
                {
                    if (message.ObjectGuid == guid)
                    {
                        msgs.Add(message.Text);
                    }
                }
            }
            // The array is never null; with no matches it is empty and the method returns false.
            errors = msgs.ToArray();
            return msgs.Any();
        }
        #endregion

        private AsyncOperation _operation;
        public CyclicMessageService()
        {
            // With null user state, the operation captures the current SynchronizationContext,
            // which decides where posted messages are stored.
            _operation = AsyncOperationManager.CreateOperation(null);
        }
    }
}
