/*
 * Customises the message list view by re-showing its list right after selected messages are
 * removed from the message storage. ModifyView reads the view's three private filter buttons and
 * subscribes to storage removals. When a removed message's text is listed in
 * ImmediateRefreshMessages.RemovedMessages, the mapped button is armed: its next TextChanged
 * clicks it twice to rebuild the list, then disarms it. Arm state lives in a per-button dictionary
 * so handlers are never attached twice, and OnDispose disarms every button and drops the storage
 * subscription.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Views;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Customisation.ViewModifiers
{
    [TypeGuid("{6EBC3297-F587-4E79-9463-34029A08270A}")]
    public class MessagesViewModifier : ViewModifierBase
    {
        /// <summary>
        /// Matches the view's private instance fields, which are read by name through reflection.
        /// </summary>
        private const BindingFlags _flags = BindingFlags.Instance | BindingFlags.NonPublic;
        private ToolStripButton? _showWarningsButton = null;
        private ToolStripButton? _showErrorsButton = null;
        private ToolStripButton? _showMessagesButton = null;

        /// <summary>
        /// Keys are the nameof strings of the three button fields, so a button is tracked only when
        /// its Name equals one of them; true means the TextChanged handler is attached right now,
        /// which keeps every += paired with exactly one -=.
        /// </summary>
        private Dictionary<string, bool> _immediateRefreshEnabled;

        #region Properties

        public override List<Guid> SupportedViewGuids => new List<Guid>();

        /// <summary>
        /// The view is matched by its full type name, since SupportedViewGuids returns an empty
        /// list.
        /// </summary>
        public override List<string> SupportedViewTypes => new List<string> { "_3S.ElreVia.MessageView.MessageView" };

        public override ViewModifyMode ViewModifyMode => ViewModifyMode.Lazy;

        #endregion

        public override void ModifyView(IView view)
        {
            // Rebuilt on every ModifyView call, so all three buttons start disarmed.
            _immediateRefreshEnabled = new Dictionary<string, bool>()
            {
                { $"{nameof(_showMessagesButton)}", false },
                { $"{nameof(_showWarningsButton)}", false },
                { $"{nameof(_showErrorsButton)}", false },
            };

            // If a field is missing or holds another type, the button stays null and each later
            // use skips it.
            _showWarningsButton = view.GetType().GetField("_showWarningsButton", _flags)?.GetValue(view) as ToolStripButton;
            _showErrorsButton = view.GetType().GetField("_showErrorsButton", _flags)?.GetValue(view) as ToolStripButton;
            _showMessagesButton = view.GetType().GetField("_showMessagesButton", _flags)?.GetValue(view) as ToolStripButton;

            APEnvironment.MessageStorage.MessagesRemoved += this.MessageStorage_MessagesRemoved;
        }


        /// <summary>
        /// One-shot handler: the first text change after arming refreshes the list and then
        /// disarms, so later changes do nothing until another listed message is removed.
        /// </summary>
        private void _showMessagesButton_TextChanged ( object? sender, EventArgs e )
        {
            if ( sender is ToolStripButton btn )
            {
                this.RefreshMessages ( btn );
                this.SetImmediateMsgRefresh ( false, btn );
            }
        }

        private void MessageStorage_MessagesRemoved ( object sender, MessagesRemovedEventArgs e )
        {
            // Only the first matching message acts; the return skips the rest of the batch.
            foreach ( var m in e.Messages )
            {
                var finding = m?.Text;
                if ( finding != null && Elrevia.Customisation.Messages.ImmediateRefreshMessages.RemovedMessages.ContainsKey ( finding ) )
                {
                    this.SetImmediateMsgRefresh ( true, Elrevia.Customisation.Messages.ImmediateRefreshMessages.RemovedMessages[finding] );
                    return;
                }
            }
        }

        private void RefreshMessages ( ToolStripButton? btn )
        {
            if ( btn != null )
            {
                // The second click toggles the filter back, so the button ends in its starting
                // state while the list has been rebuilt.
                btn.PerformClick ();
                btn.PerformClick ();
            }
        }

        private void SetImmediateMsgRefresh ( bool enable, ToolStripButton? button )
        {
            if ( button != null )
            {
                // Buttons whose Name is not one of the dictionary keys are never armed or
                // disarmed.
                if ( !_immediateRefreshEnabled.ContainsKey ( button.Name ) )
                    return;
                // The flag check makes arming idempotent: two matching removals before any text
                // change still attach one handler and give one refresh.
                if ( enable && !_immediateRefreshEnabled[button.Name] )
                {
                    button.TextChanged += this._showMessagesButton_TextChanged;
                    _immediateRefreshEnabled[button.Name] = true;
                }
                else if ( !enable && _immediateRefreshEnabled[button.Name] )
                {
                    button.TextChanged -= this._showMessagesButton_TextChanged;
                    _immediateRefreshEnabled[button.Name] = false;
                }

            }
        }

        private void SetImmediateMsgRefresh ( bool enable, Severity msgSeverity )
        {
            ToolStripButton? btn = null;

            // FatalError shares the errors button; a severity not listed leaves btn null, so
            // nothing is armed.
            switch ( msgSeverity )
            {
                case Severity.Warning:
                    btn = _showWarningsButton;
                    break;
                case Severity.FatalError:
                case Severity.Error:
                    btn = _showErrorsButton;
                    break;
                case Severity.Information:
                case Severity.Text:
                    btn = _showMessagesButton;
                    break;
            }

            if ( btn != null )
            {
                this.SetImmediateMsgRefresh ( enable, btn );
            }
        }

        protected override void OnDispose ( bool disposing )
        {
            // Runs before the storage unsubscription; null buttons are passed straight through and
            // ignored by the overload.
            this.SetImmediateMsgRefresh ( false, _showWarningsButton );
            this.SetImmediateMsgRefresh ( false, _showErrorsButton );
            this.SetImmediateMsgRefresh ( false, _showMessagesButton );

            APEnvironment.MessageStorage.MessagesRemoved -= this.MessageStorage_MessagesRemoved;
        }
    }
}
