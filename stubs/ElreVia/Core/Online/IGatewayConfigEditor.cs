// Stand-in for the host platform: the control that edits the parameters of a gateway.
using System.Windows.Forms;

namespace _3S.ElreVia.Core.Online
{
    public interface IGatewayConfigEditor
    {
        /// <summary>The parameters the control edits (in place).</summary>
        IGatewayParams Params { get; set; }

        Control Control { get; }
    }
}
