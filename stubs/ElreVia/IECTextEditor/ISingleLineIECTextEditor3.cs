// Stand-in for the host platform: the one-line IEC text editor that tells when its text changes.
using System;

namespace _3S.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor3 : ISingleLineIECTextEditor
    {
        event EventHandler TextChanged;
    }
}
