// Stand-in for the host platform: the option key an option storage event is about.
using System;

namespace _3S.ElreVia.Core.Options
{
    public class OptionEventArgs : EventArgs
    {
        public OptionEventArgs(IOptionKey optionKey)
        {
            this.OptionKey = optionKey;
        }

        public IOptionKey OptionKey { get; }
    }
}
