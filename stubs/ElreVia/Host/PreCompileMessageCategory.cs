// Stand-in for the host platform: the category of the pre-compile check's messages.
using System.Drawing;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{217BC73E-759B-4A3C-BFA1-991C938A6541}")]
    public class PreCompileMessageCategory : IMessageCategory
    {
        public string Text => "Precompile";

        public Icon Icon => null;
    }
}
