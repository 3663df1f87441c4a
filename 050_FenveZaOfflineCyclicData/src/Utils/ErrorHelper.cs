/*
 * Collects error messages from the cyclic message service for link devices and cyclic links, keyed
 * by each object's GUID. Messages are joined one per line into the out string, and the result
 * tells whether any were found. Errors on the device itself take precedence: when they exist, no
 * link errors are gathered. Otherwise each link's own errors are appended with its link id, unless
 * the depth is ParentOnly.
 */
using System.Text;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Messages;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Utils
{
    internal static class ErrorHelper
    {
        private static ICyclicMessageService Mgs { get { return CyclicSysInstances.MessageService; } }

        public static bool AnyErrors(this ILinkDevice device, MessageDepth depth, out string error)
        {
            var builder = new StringBuilder();
            error = string.Empty;

            string[] messages;
            if (Mgs.HasErrors(((IObject)device).MetaObject.ObjectGuid, out messages))
            {
                foreach (var m in messages)
                {
                    builder.AppendLine(m);
                }
                error = builder.ToString();
                return true; // The only exit that is checking the device's messages.
            }

            // ParentOnly depth stops here; deeper depths go on to gather link errors.
            if (depth == MessageDepth.ParentOnly)
            {
                return false; // we have already returned if any device messages
            }
            
            // Each link's message block already ends in a newline, so for a link with id 3 and
            // message "X" the entry reads "[Link ID - 3] : X" followed by a blank line.
            foreach (var link in device.GetLinks())
            {
                string msg;
                if (link.AnyErrors(out msg))
                {
                    builder.AppendLine(string.Format("[Link ID - {0}] : {1}", link.LinkId, msg));
                }
            }

            error = builder.ToString();
            // The builder is still empty here unless some link reported errors, so the result is
            // true only when at least one link contributed a message.
            return !string.IsNullOrEmpty(error);
        }

        public static bool AnyErrors(this ICyclicLink link, out string error)
        {
            var builder = new StringBuilder();
            // The empty builder gives an empty string, so error is never null when the method
            // returns false.
            error = builder.ToString();

            string[] messages;
            if (Mgs.HasErrors(((IObject)link).MetaObject.ObjectGuid, out messages))
            {
                foreach (var m in messages)
                {
                    builder.AppendLine(m);
                }
                error = builder.ToString();
                return true;
            }
            return false; // we dont think we need to check the modules
        }
    }
}
