// Stand-in for the host platform: the category of the compiler's messages ("Build").
using System.Drawing;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{97F48D64-A2A3-4856-B640-75C046E37EA9}")]
    public class CompilerMessageCategory : IMessageCategory
    {
        public string Text => "Build";

        public Icon Icon => null;
    }
}
