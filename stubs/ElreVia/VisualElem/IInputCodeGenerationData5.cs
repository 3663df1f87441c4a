// Stand-in for the host platform: the code generation data of an element's inputs (fifth form).
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputCodeGenerationData5 : IInputCodeGenerationData2, IInputCodeGenerationData4
    {
        int ProjectHandle { get; }

        Guid OwningObject { get; }
    }
}
