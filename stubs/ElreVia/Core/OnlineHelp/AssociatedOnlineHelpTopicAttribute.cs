// Stand-in for the host platform: names a help topic of a class.
using System;

namespace _3S.ElreVia.Core.OnlineHelp
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class AssociatedOnlineHelpTopicAttribute : Attribute
    {
        public AssociatedOnlineHelpTopicAttribute(string stUrl)
        {
            Url = stUrl;
        }

        public string Url { get; }
    }
}
