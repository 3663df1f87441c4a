/*
 * Supplies the message category and message objects that this editor posts to the environment's
 * message storage, as EIDN.Parse does when it meets malformed IDN text. Sercos3MessageCategory is
 * created lazily as a single instance that labels every message "sercos" and gives it no icon.
 * Sercos3Message carries a text and a severity, and optionally the GUID of an object and a
 * position.
 */
using System;
using System.Drawing;

using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [TypeGuid("{25EB8BF9-D47A-4964-B1C7-DA255CA0A63C}")]
    public class Sercos3MessageCategory : IMessageCategory
    {
        static Sercos3MessageCategory s_instance;

        public static Sercos3MessageCategory Instance
        {
            get
            {
                // Created on first access and reused afterwards, so every message shares one
                // category object.
                if (s_instance == null)
                {
                    s_instance = new Sercos3MessageCategory();
                }
                return s_instance;
            }
        }

        #region IMessageCategory Members

        public string Text
        {
            get { return "sercos"; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        #endregion
    }

    public class Sercos3Message : IMessage
    {
        private string _stMessage;
        private Severity _severity;
        private long _lPosition;
        private Guid _objectGuid = Guid.Empty;

        /// <summary>
        /// Leaves ObjectGuid as Guid.Empty and Position as 0, so the message is tied to no object.
        /// </summary>
        public Sercos3Message(string stMessage, Severity severity)
        {
            _stMessage = stMessage;
            _severity = severity;
        }

        public Sercos3Message(string stMessage, Severity severity, Guid objectGuid, long lPosition)
        {
            _stMessage = stMessage;
            _severity = severity;
            _objectGuid = objectGuid;
            _lPosition = lPosition;
        }

        #region IMessage Members

        /// <summary>
        /// Every message reports -1 here, and 0 for PositionOffset and Length below.
        /// </summary>
        public int ProjectHandle
        {
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public long Position
        {
            get { return _lPosition; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        public String Text
        {
            get { return _stMessage; }
        }

        public Severity Severity
        {
            get { return _severity; }
        }

        #endregion
    }
}
