/*
 * Attached properties that tie an IOnlineValue or an IOnlineValueCollection to a UI element, so
 * that the value's IsVisible flag follows the element's own visibility. When either property
 * changes on a visible element, the old value is marked not visible and the new one visible. A
 * single IsVisibleChanged handler is then attached to the element. That handler copies each later
 * visibility change onto whatever values are currently attached through either property.
 */
using FenveZa.OfflineCyclicData.Monitoring;
using System.Windows;

namespace FenveZa.OfflineCyclicData.Controls
{
    internal class OnlineValueEx : DependencyObject
    {
        /// <summary>
        /// Targets that are not a UIElement are ignored. Both attached properties share this
        /// callback, so e.OldValue and e.NewValue belong to whichever of the two properties
        /// changed.
        /// </summary>
        private static void OnOnlineValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement uiElement)
            {
                // IsVisible is a reference count: the replaced value loses only the count this
                // element gave it, which it holds while the element is visible.
                if (uiElement.IsVisible)
                {
                    if (e.OldValue is IOnlineValue oldValue)
                    {
                        oldValue.IsVisible = false;
                    }
                    else if (e.OldValue is IOnlineValueCollection oldCollection)
                    {
                        oldCollection.IsVisible = false;
                    }
                }

                // Setting a property to null only clears the old value's flag. The handler stays
                // attached and simply finds nothing to update for that property.
                if (e.NewValue is IOnlineValue value)
                {
                    if (uiElement.IsVisible)
                    {
                        value.IsVisible = true;
                    }

                    // A single shared handler is kept per element; it reads the currently attached
                    // values, so replaced values no longer receive visibility updates.
                    uiElement.IsVisibleChanged -= OnHostIsVisibleChanged;
                    uiElement.IsVisibleChanged += OnHostIsVisibleChanged;
                }
                else if (e.NewValue is IOnlineValueCollection collection)
                {
                    if (uiElement.IsVisible)
                    {
                        collection.IsVisible = true;
                    }

                    uiElement.IsVisibleChanged -= OnHostIsVisibleChanged;
                    uiElement.IsVisibleChanged += OnHostIsVisibleChanged;
                }
            }
        }

        /// <summary>
        /// When an element carries both a single value and a collection, both receive the new
        /// visibility.
        /// </summary>
        private static void OnHostIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs arg)
        {
            if (sender is DependencyObject d)
            {
                var visible = (bool)arg.NewValue;
                var value = GetOnlineValue(d);
                if (value != null)
                {
                    value.IsVisible = visible;
                }

                var collection = GetOnlineValueCollection(d);
                if (collection != null)
                {
                    collection.IsVisible = visible;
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
        /// These wrappers read and write the properties on the OnlineValueEx object itself. The
        /// static Get and Set methods below are what attach the values to other elements.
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
