/*
 * Adorner that hosts a single ContentPresenter as its only visual child, so any content can be
 * drawn over an element in its adorner layer. It always reports the adorned element's size and
 * arranges the content across that whole area.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace FenveZa.OfflineCyclicData.Adorners
{
    /// <summary>
    /// An adorner that shows one piece of content over the element it adorns, laid out over the
    /// element's whole area.
    /// </summary>
    public class AdornerContentPresenter : Adorner
    {
        private readonly ContentPresenter _presenter = new ContentPresenter();

        public AdornerContentPresenter(UIElement adornedElement)
            : base(adornedElement)
        {
            // Registering the presenter as a visual child is what lets it render and take part in
            // layout; VisualChildrenCount and GetVisualChild report it as the only child.
            AddVisualChild(_presenter);
        }

        public object Content
        {
            get { return _presenter.Content; }
            set { _presenter.Content = value; }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _presenter;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _presenter.Measure(constraint);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _presenter.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
