// Stand-in for the host platform: reads a console answer key by key. Keys come from the console,
// or from the lines of redirected input (each line ends with Enter; the input's end cancels a cancellable read and ends any other).
using System;
using System.Text;

namespace _3S.ElreVia.Utilities
{
    public static class ConsoleUtils
    {
        public enum ProcessState
        {
            /// <summary>Handle the key as usual.</summary>
            Continue,
            /// <summary>Take the key and end the answer.</summary>
            Finished,
            /// <summary>End the answer as it stands, where the read may be cancelled.</summary>
            FinishedIfCancellable,
        }

        private static string s_pending;

        public static string ReadLine(bool bCancellable, Func<char, bool> isAllowed)
        {
            return ReadLine(bCancellable, isAllowed, true, null);
        }

        /// <summary>
        /// Returns the answer, or null when a cancellable read is cancelled with Escape.
        /// </summary>
        public static string ReadLine(bool bCancellable, Func<char, bool> isAllowed, bool bEcho, Func<StringBuilder, ConsoleKeyInfo, ProcessState> processKey)
        {
            var buffer = new StringBuilder();
            while (true)
            {
                ConsoleKeyInfo key = ReadKey(bCancellable);
                if (key.Key == ConsoleKey.Escape)
                {
                    if (bCancellable)
                        return null;
                    continue;
                }
                if (key.Key == ConsoleKey.Enter)
                    break;
                if (key.Key == ConsoleKey.Backspace)
                {
                    if (buffer.Length > 0)
                        buffer.Length--;
                    continue;
                }
                ProcessState state = processKey?.Invoke(buffer, key) ?? ProcessState.Continue;
                if (state == ProcessState.FinishedIfCancellable && bCancellable)
                    break;
                if (state == ProcessState.FinishedIfCancellable)
                    continue;
                if (isAllowed == null || isAllowed(key.KeyChar))
                {
                    buffer.Append(key.KeyChar);
                    if (bEcho)
                        Console.Write(key.KeyChar);
                }
                if (state == ProcessState.Finished)
                    break;
            }
            Console.WriteLine();
            return buffer.ToString();
        }

        private static ConsoleKeyInfo ReadKey(bool bCancellable)
        {
            if (!Console.IsInputRedirected)
                return Console.ReadKey(true);
            if (s_pending == null)
            {
                s_pending = Console.In.ReadLine();
                if (s_pending == null)
                    return bCancellable ? new ConsoleKeyInfo((char)27, ConsoleKey.Escape, false, false, false) : new ConsoleKeyInfo('\r', ConsoleKey.Enter, false, false, false);
                s_pending += "\r";
            }
            char c = s_pending[0];
            s_pending = s_pending.Length > 1 ? s_pending.Substring(1) : null;
            if (c == '\r')
                return new ConsoleKeyInfo(c, ConsoleKey.Enter, false, false, false);
            return new ConsoleKeyInfo(c, 0, false, false, false);
        }
    }
}
