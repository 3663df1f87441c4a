/*
 * Holds a severity, a text and an optional source location for compile messages. All of these are
 * set once in the constructor and exposed only through getters.
 */
using System;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    #region Message class definition

    internal class Message : IMessage
    {
        private Severity m_severity;
        private string m_stMsg;
        private Guid m_objectGuid;
        private int m_projectHandle;
        private long m_position;
        private short m_sLength;

        public Message(Severity severity, string stMsg, Guid objectGuid, int projectHandle, long position, short sLength)
        {
            m_stMsg = stMsg;
            m_objectGuid = objectGuid;
            m_projectHandle = projectHandle;
            m_position = position;
            m_severity = severity;
            m_sLength = sLength;
        }

        /// <summary>
        /// Two-argument form for messages with no location: ObjectGuid is Guid.Empty, ProjectHandle
        /// and Position are -1, and Length is 0.
        /// </summary>
        public Message(Severity severity, string stMsg)
            : this(severity, stMsg, Guid.Empty, -1, -1, 0)
        {
        }

        public int ProjectHandle
        {
            get { return m_projectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return m_objectGuid; }
        }

        public long Position
        {
            get { return m_position; }
        }

        /// <summary>
        /// Computed from Position rather than stored. PositionHelper.SplitPosition splits Position
        /// into a long part and a short part; only the short part is returned and the long part is
        /// discarded.
        /// </summary>
        public short PositionOffset
        {
            get {
                long l;
                short s;
                PositionHelper.SplitPosition(this.Position, out l, out s);
                return s;
            }
        }

        public short Length
        {
            get { return m_sLength; }
        }


        public string Text
        {
            get { return m_stMsg; }
        }


        public Severity Severity
        {
            get { return m_severity; }
        }
    }
    #endregion
}
