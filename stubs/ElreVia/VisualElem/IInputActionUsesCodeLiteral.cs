// Stand-in for the host platform: an input action whose code uses a literal.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionUsesCodeLiteral
    {
    }
}
