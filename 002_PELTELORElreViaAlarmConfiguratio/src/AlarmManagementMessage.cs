/*
 * Defines the messages the alarm management reports and the category they are filed under. Each
 * message locates its cause by project handle, object guid and a position in that object. With
 * offset and length fixed at zero, it marks a point rather than a span of text.
 */
using System;
using System.Drawing;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A message of the alarm management about an object, at a position in it.</summary>
    internal sealed class AlarmManagementMessage : IMessage
    {
        internal AlarmManagementMessage(string stText, int nProjectHandle, Guid objectGuid, long nPosition, Severity severity)
        {
            Text = stText;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Position = nPosition;
            Severity = severity;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public long Position { get; }

        public short PositionOffset => 0;

        public short Length => 0;

        public string Text { get; }

        public Severity Severity { get; }
    }

    /// <summary>The message category of the alarm management.</summary>
    [TypeGuid("{6C0E2B7A-8D3F-4A51-9E2C-3B7D1F4A6E58}")]
    internal sealed class AlarmManagementMessageCategory : IMessageCategory
    {
        /// <summary>
        /// One shared instance, created on first use of the class, stands for this category in
        /// every message.
        /// </summary>
        internal static AlarmManagementMessageCategory Singleton { get; } = new AlarmManagementMessageCategory();

        public Icon Icon => null;

        public string Text => "Alarm Management";
    }
}
