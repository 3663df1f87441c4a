// Stand-in for the host platform: shows a message to the user. The stand-in host has no one to
// click a message box away, so it writes the message to the error output.
using System;

namespace _3S.ElreVia.Controls.MessageBoxes
{
    public static class DisplayMessage
    {
        public static void Error(string stMessage)
        {
            Console.Error.WriteLine("Error: " + stMessage);
        }

        public static void Information(string stMessage)
        {
            Console.Error.WriteLine("Information: " + stMessage);
        }
    }
}
