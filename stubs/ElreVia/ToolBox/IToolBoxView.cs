// Stand-in for the host platform: the toolbox window.
using System;

namespace _3S.ElreVia.ToolBox
{
    public interface IToolBoxView : _3S.ElreVia.Core.Views.IView
    {
        IToolBoxItem SelectedItem { get; set; }

        event EventHandler SelectedItemChanged;

        /// <summary>The owner's items have changed; the toolbox shows them anew.</summary>
        void InvalidateItems(IHasToolBoxItems owner);
    }
}
