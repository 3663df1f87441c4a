/*
 * Builds entries for the host's message list under one ZALDETOR category and posts them from any
 * thread. Most factory methods create the message through CreateTextMessage, which maps the
 * ColorFor choice to a font color and fills in defaults. They can then wire a details handler that
 * runs when the message's details are opened. Finally they pass it to AddMessageThreadSafe, which
 * adds it to message storage on the primary thread. CreateTextMessage on its own only builds a
 * message and never stores it. Messages carry no source position, so Position is -1 and Length and
 * PositionOffset are 0.
 */
using System;
using System.Drawing;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.OnlineHelp;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using _3S.ElreVia.Core;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    public class ZALDETORMessage : IMessage3
    {
        public enum ColorFor
        {
            NormalText,
            Creation,
            Modification,
            Deletion
        }

        public Color FontColor { get; private set; }

        public short Length
        {
            get { return 0; }
        }

        public Guid ObjectGuid { get; private set; }

        public long Position
        {
            get { return -1; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public int ProjectHandle { get; private set; }

        public Severity Severity { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// Private, so messages are only made through the static factory methods.
        /// </summary>
        private ZALDETORMessage(string text, Severity severity, int projectHandle, Guid objectGuid, Color fontColor)
        {
            Text = text;
            Severity = severity;
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            FontColor = fontColor;
        }

        public MessageDetailsHandler DetailsHandler { get; internal set; }

        public Object DetailsHandlerData { get; internal set; }

        public static ZALDETORMessage CreateAndAddExceptionMessage(String context, Exception ex, int handle = -1, Guid objectGuid = default)
        {
            // The text joins context and exception message, so context "Commit" with message
            // "timeout" gives "Commit: timeout". Color.Empty is used rather than the black from
            // CreateTextMessage. The full exception text is only written out when details are
            // opened.
            var message = new ZALDETORMessage(
                context + ": " + ex.Message,
                Severity.Error,
                handle,
                objectGuid,
                Color.Empty)
            {
                DetailsHandler = (IMessage msg, Object data) =>
                {
                    APEnvironment.MessageService.Error(ex.ToString(), "ZaldetorUnknownExceptionDetailsHandler", ex);
                }
            };

            AddMessageThreadSafe(message);
            return message;
        }

        static void AddMessageThreadSafe(ZALDETORMessage message)
        {
            // Message storage is only touched on the primary thread, so callers on worker threads
            // can post messages too.
            APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
            {
                APEnvironment.MessageStorage.AddMessage(ZALDETORMessageCategory.INSTANCE, message);
            }), null, true);
        }

        public static ZALDETORMessage CreateAndAddErrorMessage(string text, int? projectHandle = null, Guid? objectGuid = null,
            ColorFor colorFor = ColorFor.NormalText)
        {
            return CreateAndAddMessage(text, projectHandle, objectGuid, colorFor, Severity.Error);
        }

        public static ZALDETORMessage CreateAndAddMessage(string text, int? projectHandle = null, Guid? objectGuid = null,
            ColorFor colorFor = ColorFor.NormalText, Severity severity = Severity.Text, Action<ZALDETORMessage> handler = null)
        {
            var message = CreateTextMessage(text, projectHandle, objectGuid, colorFor, severity);
            if (handler != null)
            {
                // The lambda captures this message rather than using its m argument, so the
                // handler always receives the ZALDETORMessage created here.
                message.DetailsHandler = (m, d) => { handler(message); };
                // No data is stored here because the handler gets the message itself through the
                // captured variable.
                message.DetailsHandlerData = null;
            }
            AddMessageThreadSafe(message);
            return message;
        }

        public static ZALDETORMessage CreateAndAddMessage<TDetailsData>(string text, int? projectHandle = null, Guid? objectGuid = null,
            ColorFor colorFor = ColorFor.NormalText, Severity severity = Severity.Text, Action<ZALDETORMessage, TDetailsData> handler = null, TDetailsData detailsData = null) where TDetailsData : class
        {
            var message = CreateTextMessage(text, projectHandle, objectGuid, colorFor, severity);
            if (handler != null)
            {
                // As in the non-generic overload, the captured message and detailsData are passed
                // rather than the lambda's m and d arguments. detailsData is also kept in
                // DetailsHandlerData.
                message.DetailsHandler = (m, d) => { handler(message, detailsData); };
                message.DetailsHandlerData = detailsData;
            }
            AddMessageThreadSafe(message);
            return message;
        }

        public static ZALDETORMessage CreateTextMessage(string text, int? projectHandle = null, Guid? objectGuid = null,
            ColorFor colorFor = ColorFor.NormalText, Severity severity = Severity.Text)
        {
            Color color;
            switch (colorFor)
            {
                case ColorFor.Creation:
                    color = Color.DarkGreen;
                    break;
                case ColorFor.Modification:
                    color = Color.Blue;
                    break;
                case ColorFor.Deletion:
                    color = Color.DarkMagenta;
                    break;
                default:
                    color = Color.Black;
                    break;
            }

            // A missing handle and GUID become -1 and Guid.Empty, the same defaults
            // CreateAndAddExceptionMessage uses.
            return new ZALDETORMessage(text, severity, projectHandle ?? -1, objectGuid ?? Guid.Empty, color);
        }
    }

    [TypeGuid("{46685432-FB02-44FA-A994-B7520E82B087}")]
    public class ZALDETORMessageCategory : IMessageCategory2
    {
        /// <summary>
        /// The single category instance under which every ZALDETORMessage is stored.
        /// </summary>
        internal static readonly ZALDETORMessageCategory INSTANCE = new ZALDETORMessageCategory();

        /// <summary>
        /// Returns true for the host's delete-on-primary-project-switch setting of this category.
        /// </summary>
        public bool DeleteOnPrimaryProjectSwitch
        {
            get { return true; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string Text
        {
            get { return Resources.AutomationServer; }
        }
    }
}
