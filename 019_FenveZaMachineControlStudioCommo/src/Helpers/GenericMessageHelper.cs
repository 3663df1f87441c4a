/*
 * Builds messages and adds them to SystemInstances.MessageStorage under a category. Overloads that
 * take a Guid resolve the category through CreateMessageCategory; an empty Guid or a failed
 * creation gives a null category, and the message is then dropped silently. The shorter overloads
 * pass -1 and Guid.Empty to mean that the message has no object link. Messages are instances of
 * the private GenericMessage.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
	public static class GenericMessageHelper
	{
		public static void CreateAndAddMessage(Guid messageCategory, string message, Severity severity)
		{
			CreateAndAddMessage(CreateMessageCategory(messageCategory), message, severity, -1, Guid.Empty);
		}

		public static void CreateAndAddMessage(IMessageCategory messageCategory, string message, Severity severity)
		{
			CreateAndAddMessage(messageCategory, message, severity, -1, Guid.Empty);
		}

		public static void CreateAndAddMessage(Guid messageCategory, string message, Severity severity, int projectHandle, Guid objectGuid)
		{
			CreateAndAddMessage(CreateMessageCategory(messageCategory), message, severity, projectHandle, objectGuid);
		}

		public static void CreateAndAddMessage(IMessageCategory category, string message, Severity severity, int projectHandle, Guid objectGuid)
		{
			if (category != null)
			{
				IMessage msg;
				// The link needs both values. Handle 0 with a non-empty Guid gives a linked
				// message; handle -1 or Guid.Empty gives a plain one.
				if (projectHandle >= 0 && objectGuid != Guid.Empty)
				{
					msg = CreateObjectLinkedMessage(message, severity, projectHandle, objectGuid);
				}
				else
				{
					msg = CreateMessage(message, severity);
				}
				SystemInstances.MessageStorage.AddMessage(category, msg);
			}
		}

		/// <summary>
		/// Nothing is stored when either argument is null.
		/// </summary>
		public static void AddMessage(IMessageCategory category, IMessage message)
		{
			if (category != null && message != null)
			{
				SystemInstances.MessageStorage.AddMessage(category, message);
			}
		}

		public static IMessage CreateMessage(string message, Severity severity)
		{
			return new GenericMessage(message, severity);
		}

		public static IMessage CreateObjectLinkedMessage(string message, Severity severity, int projectHandle, Guid objectGuid)
		{
			return new GenericMessage(message, severity, projectHandle, objectGuid);
		}

		public static IMessageCategory CreateMessageCategory(Guid msgCatGuid)
		{
			// An empty Guid returns null without asking the component manager.
			return msgCatGuid != Guid.Empty? 
				CoreHelper.CreateMessageCategoryInstanceSafe(msgCatGuid) : null;
		}

		private class GenericMessage : ICTMessage, IMessage
		{
			public int ProjectHandle { get; }
			public Guid ObjectGuid { get; }
			public long Position { get; }
			public short PositionOffset { get; }
			public short Length { get; }
			public string Text { get; set; }
			public Severity Severity { get; set; }

			/// <summary>
			/// The get-only properties can be set only in constructors. ProjectHandle starts at 0,
			/// so it is always replaced by the primary project handle here, and Position becomes
			/// -1.
			/// </summary>
			public GenericMessage()
			{
				if (ProjectHandle <= 0)
					ProjectHandle = APEnvironment.PrimaryProjectHandle;
				if (Position == 0)
					Position = -1;
			}

			public GenericMessage(string text, Severity severity) : this()
			{
				Text = text;
				Severity = severity;
			}
			public GenericMessage(string text, Severity severity, int projectHandle, Guid objectGuid) : this(text, severity)
			{
				// This runs after the chained constructors, so the given handle, even 0, replaces
				// the primary handle set above.
				ProjectHandle = projectHandle;
				ObjectGuid = objectGuid;
			}

			public GenericMessage(string text, Severity severity, int projectHandle, Guid objectGuid, long position, short positionOffset, short length) : this(text, severity, projectHandle, objectGuid)
			{
				// These values replace the -1 default for Position.
				Position = position;
				PositionOffset = positionOffset;
				Length = length;
			}
		}
	}
}
