/*
 * Numeric helpers: integer tests for decimal, double and float, clamping and inclusive range
 * checks for any IComparable type, and counting fractional digits from a value's string form.
 */
using System;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
  public static class MathHelper
  {
    public static bool IsInteger(decimal value)
    {
      return Math.Truncate(value) == value;
    }

    /// <summary>
    /// The result of value % 1 keeps the fraction's sign, so Abs is needed. Being below Epsilon
    /// means the remainder is zero: 3.0 gives true and 2.5 gives false.
    /// </summary>
    public static bool IsInteger(double value)
    {
      // ReSharper disable once CompareOfFloatsByEqualityOperator
      return Math.Abs(value % 1) < double.Epsilon;
    }

    public static bool IsInteger(float value)
    {
      // ReSharper disable once CompareOfFloatsByEqualityOperator
      return Math.Abs(value % 1) < float.Epsilon;
    }

    /// <summary>
    /// The min comparison runs first, so if min is greater than max, a value below min returns min.
    /// </summary>
    public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
    {
      if (val.CompareTo(min) < 0)
      {
        return min;
      }
      if (val.CompareTo(max) > 0)
      {
        return max;
      }
      return val;
    }

    public static bool WithinRange<T>(T val, T min, T max) where T : IComparable<T>
    {
      if (val.CompareTo(min) < 0)
      {
        return false;
      }
      if (val.CompareTo(max) > 0)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Only decimal and double are handled. It counts the characters after the first '.' in
    /// ToString(), so 1.25m gives 2; with no '.', the count is 0.
    /// </summary>
    public static int GetDecimalPlaces<T>(T value)
    {
      if (value?.GetType() == typeof(decimal) || value?.GetType() == typeof(double))
      {
        string valueString = value.ToString();
        return valueString.Substring(valueString.IndexOf('.') > 0 ? valueString.IndexOf('.') + 1 : valueString.Length).Length;
      }
      return 0;
    }
  }
}
