using FenveZa.OfflineCyclicData.Monitoring;
using System.Windows;

namespace FenveZa.OfflineCyclicData.Controls
{
    /// <summary>
    /// Attached properties that mark an online value, or a collection of them, as visible while the
    /// host UIElement is visible. This lets monitoring follow what is actually on screen.
    /// </summary>
    internal class OnlineValueEx : DependencyObject
    {
        private static void OnOnlineValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement uiElement)
            {
                if (e.NewValue is IOnlineValue value)
                {
                    if (uiElement.IsVisible)
                    {
                        // An element that is already visible never raises IsVisibleChanged for its
                        // current state, so the initial state is pushed here.
                        value.IsVisible = true;
                    }

                    // A new handler is added on every assignment and is never removed. Earlier
                    // values keep receiving visibility updates after being replaced.
                    uiElement.IsVisibleChanged += (sender, arg) => value.IsVisible = (bool)arg.NewValue;
                }
                else if (e.NewValue is IOnlineValueCollection collection)
                {
                    if (uiElement.IsVisible)
                    {
                        collection.IsVisible = true;
                    }

                    uiElement.IsVisibleChanged += (sender, arg) => collection.IsVisible = (bool)arg.NewValue;
                }
            }
        }

        public static readonly DependencyProperty OnlineValueProperty =
          DependencyProperty.RegisterAttached("OnlineValue", typeof(IOnlineValue), typeof(OnlineValueEx),
          new PropertyMetadata(null, OnOnlineValueChanged));

        public static readonly DependencyProperty OnlineValueCollectionProperty =
                 DependencyProperty.RegisterAttached("OnlineValueCollection", typeof(IOnlineValueCollection), typeof(OnlineValueEx),
                 new PropertyMetadata(null, OnOnlineValueChanged));

        #region Properties

        /// <summary>
        /// These instance wrappers read this object's own values. XAML attaches through the static
        /// Get/Set pairs below.
        /// </summary>
        public IOnlineValue OnlineValue
        {
            get { return (IOnlineValue)GetValue(OnlineValueProperty); }
            set { SetValue(OnlineValueProperty, value); }
        }

        public IOnlineValueCollection OnlineValueCollection
        {
            get { return (IOnlineValueCollection)GetValue(OnlineValueCollectionProperty); }
            set { SetValue(OnlineValueCollectionProperty, value); }
        }

        #endregion

        #region Statics 

        public static IOnlineValue GetOnlineValue(DependencyObject d) => (IOnlineValue)d.GetValue(OnlineValueProperty);

        public static void SetOnlineValue(DependencyObject d, IOnlineValue value) => d.SetValue(OnlineValueProperty, value);

        public static IOnlineValueCollection GetOnlineValueCollection(DependencyObject d) => (IOnlineValueCollection)d.GetValue(OnlineValueCollectionProperty);

        public static void SetOnlineValueCollection(DependencyObject d, IOnlineValueCollection value) => d.SetValue(OnlineValueCollectionProperty, value);

        #endregion
    }
}
