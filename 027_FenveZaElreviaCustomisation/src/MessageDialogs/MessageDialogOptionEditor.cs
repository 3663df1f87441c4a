/*
 * Registers a user-level options page for dialogs that can be hidden, and stores each dialog's
 * hidden flag and default result under one user option key. The editor only creates
 * MessageDialogOptionControl and hands Save back to it. MessageDialogOptionHelper derives two
 * entry names per dialog from its GUID, one for the result and one for the hidden flag, and
 * reading the hidden flag also checks the stored result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenveZa.Elrevia.Customisation.Properties;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;

namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    [TypeGuid("{54986AEE-1476-4567-91DE-9B095DC7C842}")]
    [StorageVersion("1.3.93.0")]
    public class MessageDialogOptionEditor : IOptionEditor
    {
        public string Description => Resources.DoNotShowAgain_Name;

        /// <summary>
        /// Both icon sizes use the same resource.
        /// </summary>
        public Icon LargeIcon => SmallIcon;

        public string Name => Resources.DoNotShowAgain_Name;

        public OptionRoot OptionRoot => OptionRoot.User;

        public Icon SmallIcon => Resources.Dialog;

        public Control CreateControl()
        {
            return new MessageDialogOptionControl();
        }

        /// <summary>
        /// The control must be one returned by CreateControl; any other type makes the cast throw.
        /// </summary>
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            return ((MessageDialogOptionControl)control).Save(ref stMessage, ref failedControl);
        }
    }

    internal static class MessageDialogOptionHelper
    {
        public static string MessageDialogOptionKeyString => "{706CA03E-4C1A-4992-828D-196AECFC7AB2}";

        /// <summary>
        /// Resolved again on every access from the user root, by asking for the sub-key named by
        /// the fixed GUID string.
        /// </summary>
        private static IOptionKey MessageDialogOptionKey
        {
            get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(MessageDialogOptionKeyString); }
        }

        private static string GetDialogDefaultResultOptionName(Guid dialogId)
        {
            // Format "B" writes the GUID in braces, so a dialog's entries are named "{…}_Result"
            // and "{…}_Hide".
            return dialogId.ToString("B") + "_Result";
        }

        private static string GetDialogIsHiddenOptionName(Guid dialogId)
        {
            return dialogId.ToString("B") + "_Hide";
        }

        /// <summary>
        /// Returns None when no result entry exists; otherwise the stored int is cast back to the
        /// enum.
        /// </summary>
        public static MessageDialogResult GetDialogDefaultResult(Guid dialogId)
        {
            string optionName = GetDialogDefaultResultOptionName(dialogId);

            if (MessageDialogOptionKey.HasSubKey(optionName))
            {
                return (MessageDialogResult)MessageDialogOptionKey[optionName];
            }

            return MessageDialogResult.None;
        }

        public static bool GetDialogIsHidden(Guid dialogId)
        {
            string optionName = GetDialogIsHiddenOptionName(dialogId);

            if (MessageDialogOptionKey.HasSubKey(optionName))
            {
                MessageDialogResult defaultResult = GetDialogDefaultResult(dialogId);

                // A stored result that is no named member, say 999, makes the dialog count as
                // shown whatever the flag says; a missing result reads as None, which is a named
                // member, so the flag is used.
                if (!Enum.IsDefined(typeof(MessageDialogResult), defaultResult))
                {
                    return false;
                }
                else
                {
                    return (bool)MessageDialogOptionKey[optionName];
                }
            }

            return false;
        }

        public static void SaveDialog(Guid dialogId, bool hide, MessageDialogResult defaultResult)
        {
            SetDialogIsHidden(dialogId, hide);
            SetDialogDefaultResult(dialogId, defaultResult);
        }

        public static void SetDialogDefaultResult(Guid dialogId, MessageDialogResult dialogResult)
        {
            string optionName = GetDialogDefaultResultOptionName(dialogId);

            if (!MessageDialogOptionKey.HasSubKey(optionName))
            {
                MessageDialogOptionKey.CreateSubKey(optionName);
            }

            // Stored as an int, matching the cast in GetDialogDefaultResult.
            MessageDialogOptionKey[optionName] = (int)dialogResult;
        }

        public static void SetDialogIsHidden(Guid dialogId, bool showDialog)
        {
            string optionName = GetDialogIsHiddenOptionName(dialogId);

            if (!MessageDialogOptionKey.HasSubKey(optionName))
            {
                MessageDialogOptionKey.CreateSubKey(optionName);
            }

            // SaveDialog passes its hide argument here, so true is stored as hidden.
            MessageDialogOptionKey[optionName] = showDialog;
        }
    }
}
