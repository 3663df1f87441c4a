/*
 * Extension method that writes a dependency property only while its value still comes from the
 * property's default. Values already set locally, by styles or by bindings are left unchanged, and
 * the result tells whether a write happened.
 */
using System;
using System.Windows;

namespace FenveZa.OfflineCyclicData.Utils
{
    internal static class DependencyObjectHelper
    {
        public static bool SetIfDefault<T>(this DependencyObject o, DependencyProperty property, T value)
        {
            // A value type not assignable to the property's type throws before anything is checked
            // or written.
            if (!property.PropertyType.IsAssignableFrom(typeof(T)))
                throw new ArgumentException("Incompatible");
            if (DependencyPropertyHelper.GetValueSource(o, property).BaseValueSource == BaseValueSource.Default)
            {
                o.SetValue(property, value);
                return true;
            }
            return false;
        }
    }
}
