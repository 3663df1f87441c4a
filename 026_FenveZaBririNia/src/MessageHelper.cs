/*
 * Posts text messages to the environment's message storage under a category, with shortcuts for
 * the pre-compile and compiler categories. Every path ends in the IMessageCategory overload, which
 * creates a message instance, sets its severity and text, and stores it under the category. A null
 * message, or a category GUID that yields no category instance, makes the call return without
 * posting anything.
 */
using System;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;

namespace FenveZa.BririNia
{
	class MessageHelper
	{
		/// <summary>
		/// Gives the same compiler category GUID that AddBuildMessage posts under.
		/// </summary>
		internal static Guid BuildCategoryGuid
		{
			get { return MessageCategoryGuids.Elrevia.CompilerMessageCategory; }
		}

		internal static void AddPreCompileMessage(string message, Severity severity)
		{
			AddMessage(MessageCategoryGuids.Elrevia.PreCompileMessageCategory, message, severity);
		}

		internal static void AddBuildMessage(string message, Severity severity)
		{
			AddMessage(MessageCategoryGuids.Elrevia.CompilerMessageCategory, message, severity);
		}

		internal static void AddMessage(Guid category, string message, Severity severity)
		{
			// A null category instance or null text ends the call silently rather than throwing.
			IMessageCategory messageCategory = CoreHelper.CreateMessageCategoryInstanceSafe(category);
			if (messageCategory == null || message == null)
			{
				return;
			}

			AddMessage(messageCategory,message,severity);
		}

		internal static void AddMessage(IMessageCategory category, string message, Severity severity)
		{
			if (category == null || message == null)
			{
				return;
			}

			// create a message instance
			ICTMessage newMessage =
				ComponentManager.Singleton.InstanceFactory.CreateInstance
					<ICTMessage>(ObjectGuids.Mcs.MessageType, new NewestVersionConstraint());
			// Severity and text are set before the message is handed to storage.
			newMessage.Severity = severity;
			newMessage.Text = message;
			// add message to message storage (enhanced elrevia message category)
			SystemInstances.MessageStorage.AddMessage(category, newMessage);
		}
	}
}
