using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Markup;
using _3S.ElreVia.Core.OnlineHelp;
using FenveZa.OfflineCyclicData.Controls;

namespace FenveZa.OfflineCyclicData.Editors
{
    [AssociatedOnlineHelpTopic("AdvancedLinkEditor.chm::/working_with_drives.htm")]
    public class LinkNetworkEditorView : UserControl, IDisposable, IComponentConnector
    {
        internal SectionTabControl SectionTabControl;
        private bool _contentLoaded;

        public LinkNetworkEditorView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            if (SectionTabControl != null)
            {
                SectionTabControl.Dispose();
            }
            IDisposable dc = DataContext as IDisposable;
            if (dc != null)
            {
                dc.Dispose();
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri("/FenveZa.OfflineCyclicData.Editors.plugin;component/editors/linknetworkeditorview.xaml", UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                SectionTabControl = (SectionTabControl)target;
            }
            else
            {
                _contentLoaded = true;
            }
        }
    }
}
