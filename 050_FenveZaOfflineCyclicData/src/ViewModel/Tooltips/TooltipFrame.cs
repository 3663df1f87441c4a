/*
 * Links tooltip content items to the WPF ToolTip that hosts them. Each item becomes the tooltip's
 * content and holds a reference back to its frame. Its Initialise and Dispose hooks run every time
 * the tooltip opens and closes. GeneralFooterText is a plain item that carries fixed text.
 */
using FenveZa.ElreVia.Common.ViewModel;
using System;

namespace FenveZa.OfflineCyclicData.ViewModel.Tooltips
{
    public class TooltipFrameItem : ViewModelBase, IDisposable
    {
        private TooltipFrame _frame;
        public TooltipFrame Frame
        {
            get { return _frame; }
            set
            {
                // Assigning the same frame again returns early without raising a change
                // notification.
                if (Equals(value, _frame))
                { return; }

                _frame = value; 
                OnPropertyChanged("Frame");
            }
        }

        public virtual void Initialise()
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public class GeneralFooterText : TooltipFrameItem
    {
        public GeneralFooterText(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}

namespace FenveZa.OfflineCyclicData.ViewModel.Tooltips
{
    /// <summary>
    /// Tooltip that frames one item: the item learns its frame, is initialised when the tooltip
    /// opens and disposed when it closes.
    /// </summary>
    public class TooltipFrame : System.Windows.Controls.ToolTip
    {
        public TooltipFrame(TooltipFrameItem item)
        {
            Item = item;
            Content = item;
            // A null item throws here, when the constructor sets its Frame.
            item.Frame = this;
            // These handlers run on every open and close, so an item may be initialised again
            // after it has been disposed.
            Opened += (s, e) => Item.Initialise();
            Closed += (s, e) => Item.Dispose();
        }

        public TooltipFrameItem Item { get; private set; }
    }
}
