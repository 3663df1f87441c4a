// Stand-in for the host platform: the main window as the parts see it. Under the stand-in it is
// an empty form, made when it is first asked for.
using System;
using System.Windows.Forms;
using _3S.ElreVia.Core.ComponentModel;

namespace _3S.ElreVia.Host
{
    public sealed class FrameFormWrapper : IWinFormWrapper
    {
        private Form _form;

        public Form Form => _form ?? (_form = new Form());

        public IntPtr Handle => Form.Handle;

        public Cursor Cursor { get => Form.Cursor; set => Form.Cursor = value; }

        public string Text { get => Form.Text; set => Form.Text = value; }
    }
}
