/*
 * Describes a message by its text and severity alone, set through the two-argument constructor or
 * the properties. Every location member returns a fixed value: -1 for the project handle and
 * position, an empty Guid, and zero for offset and length. This ties the message to no project
 * object or source position.
 */
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Messages
{
    [TypeGuid("{F7BC19A0-1B8F-41b2-AB60-A264BD2C0B03}")]
    public class CTMessage : ICTMessage
    {
        public CTMessage()
        { }

        public CTMessage(string stMessage, Severity severity)
            : this()
        {
            Text = stMessage;
            Severity = severity;
        }

        #region IMessage Members

        public int ProjectHandle
        {
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        public long Position
        {
            get { return -1; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        public string Text { get; set; }

        public Severity Severity { get; set; }

        #endregion
    }
}
