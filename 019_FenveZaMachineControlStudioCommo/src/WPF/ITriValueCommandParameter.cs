namespace FenveZa.MachineControlStudio.Common.WPF
{
    /// <summary>
    /// A command parameter that carries three values (e.g. a result set, a result and a command
    /// id), each read back as the type the command expects.
    /// </summary>
    public interface ITriValueCommandParameter
    {
        /// <summary>True when the first value is a <typeparamref name="T"/>; it is then given.</summary>
        bool TryGetFirst<T>(out T value);

        /// <summary>True when the second value is a <typeparamref name="T"/>; it is then given.</summary>
        bool TryGetSecond<T>(out T value);

        /// <summary>True when the third value is a <typeparamref name="T"/>; it then replaces the value given.</summary>
        bool TryGetThird<T>(ref T value);
    }
}
