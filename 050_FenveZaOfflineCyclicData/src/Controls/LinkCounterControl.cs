/*
 * Displays a MonitoredLinkViewModel and exposes a derived NoColumns value for its template.
 * Because NoColumns is a plain CLR property, the MonitoredLink change callback raises
 * PropertyChanged for it so bindings re-read it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Controls
{
    internal class LinkCounterControl : Control, INotifyPropertyChanged
    {
        public static readonly DependencyProperty MonitoredLinkProperty = DependencyProperty.Register(nameof(MonitoredLink), typeof(MonitoredLinkViewModel), typeof(LinkCounterControl), new PropertyMetadata(null, OnMonitoredLinkChanged));
       
        static LinkCounterControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LinkCounterControl),
                new FrameworkPropertyMetadata(typeof(LinkCounterControl)));
        }

        public MonitoredLinkViewModel MonitoredLink
        {
            get
            {
                return (MonitoredLinkViewModel)GetValue(MonitoredLinkProperty);
            }
            set
            {
                SetValue(MonitoredLinkProperty, value);
            }
        }

        /// <summary>
        /// Yields 2 when no link is set or the link is not in sync, otherwise 4; it is re-announced
        /// only when MonitoredLink is replaced, not when IsSync changes on the same object.
        /// </summary>
        public int NoColumns
        {
            get
            {
                if (MonitoredLink == null || !MonitoredLink.IsSync)
                {
                    return 2;
                }

                return 4;
            }
        }

        private static void OnMonitoredLinkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LinkCounterControl)?.RaisePropertyChanged(nameof(NoColumns));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the invocation on the same delegate even if
            // a handler unsubscribes in between.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
