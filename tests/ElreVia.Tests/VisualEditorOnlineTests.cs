using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.OnlineUI;
using PELTELOR.ElreVia.VisualEditor;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>069's visual editor follows the application's login through the host's online state calls.</summary>
    [Collection("Host")]
    public class VisualEditorOnlineTests
    {
        /// <summary>The host's online dialog: an application's own visualization never asks it.</summary>
        private sealed class NoDialog : IOnlineUIServices
        {
            public bool SelectOnlineState(int nProjectHandle, Guid objectGuid, out OnlineState onlineState)
            {
                throw new InvalidOperationException("no dialog expected");
            }
        }

        private static void Adapt(VisualEditor editor)
        {
            Assert.True(editor.SelectOnlineState(new NoDialog(), out OnlineState state));
            editor.OnlineState = state;
        }

        [Fact]
        public void TheEditorGoesOnlineWithTheLoggedInApplicationAndBackOffline()
        {
            Run.Run("new-project", "OnlineVisu");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "OnlineVisu");
            var view = (CompoundVisualEditor)HostRunner.HostVerbs.OpenEditor("PLC/App/OnlineVisu", out IEditorViewFactory _);
            var editor = (VisualEditor)view.VisualEditor;
            try
            {
                Assert.False(editor.IsOnline());
                Run.Run("login", "PLC/App");
                Adapt(editor);
                Assert.True(editor.IsOnline());
                Assert.Equal(Run.Find("PLC/App").ObjectGuid, editor.OnlineState.OnlineApplication);
                Run.Run("logout", "PLC/App");
                Adapt(editor);
                Assert.False(editor.IsOnline());
                Assert.Throws<ArgumentNullException>(() => editor.SelectOnlineState(null, out OnlineState _));
            }
            finally
            {
                if (editor.IsOnline())
                {
                    Run.Run("logout", "PLC/App");
                    Adapt(editor);
                }
                SystemInstances.Engine.Frame = null;
            }
        }
    }
}
