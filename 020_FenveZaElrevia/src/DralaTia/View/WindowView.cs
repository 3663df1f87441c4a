using System;
using System.Windows;
using FenveZa.ElreVia.DralaTia.ViewModel;

namespace FenveZa.ElreVia.DralaTia.View
{
    /// <summary>
    /// Base of the windows whose data context is a <see cref="BaseViewModel"/>: the view model
    /// gets the window as its view, and hears when the window has closed.
    /// </summary>
    public class WindowView : Window
    {
        public WindowView()
        {
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is BaseViewModel oldViewModel && oldViewModel.View == this)
            {
                oldViewModel.View = null;
            }
            if (e.NewValue is BaseViewModel newViewModel)
            {
                newViewModel.View = this;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            (DataContext as BaseViewModel)?.OnClosed();
        }
    }
}
