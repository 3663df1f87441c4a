/*
 * Carries one message's text, severity and related object guid into the platform's message
 * storage, stamped with the handle of the primary project open when the message was created.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using System;

namespace FenveZa.OfflineCyclicData.Messages
{
    internal class CyclicMessage : IMessage
    {
        public CyclicMessage(string text, Severity severity, Guid objectguid)
        {
            // With no primary project open, ProjectHandle keeps its default of 0.
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                this.ProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            }

            Text = text;
            Severity = severity;
            ObjectGuid = objectguid;
        }

        public Int32 ProjectHandle { get; private set; }
        public Guid ObjectGuid { get; private set; }
        public Int64 Position { get; private set; }
        public Int16 PositionOffset { get; private set; }
        public Int16 Length { get; private set; }
        public String Text { get; private set; }
        public Severity Severity { get; private set; }
    }
}
