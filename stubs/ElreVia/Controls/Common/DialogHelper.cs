// Stand-in for the host platform: keeps the size and position of each dialog (by the guid the
// dialog is known under) for this run, and gives them back when the dialog is shown again.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Common
{
    public static class DialogHelper
    {
        private static readonly Dictionary<Guid, Rectangle> s_states = new Dictionary<Guid, Rectangle>();

        public static void StoreState(Form form, Guid stateGuid)
        {
            lock (s_states)
                s_states[stateGuid] = new Rectangle(form.Location, form.Size);
        }

        public static void RestoreStateWithPosition(Form form, Guid stateGuid)
        {
            lock (s_states)
            {
                if (!s_states.TryGetValue(stateGuid, out Rectangle state))
                    return;
                form.StartPosition = FormStartPosition.Manual;
                form.Location = state.Location;
                form.Size = state.Size;
            }
        }
    }
}
