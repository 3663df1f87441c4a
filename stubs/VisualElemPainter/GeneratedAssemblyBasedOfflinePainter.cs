// Stand-in for the host platform: the painter that runs an element's generated paint code offline. The elements'
// generated code is not there, so it draws nothing into the paint buffer and finds nothing that depends on values at
// run time (bStatic is left as the caller gives it); the editor draws elements through its own offline helper.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

[assembly: System.Reflection.AssemblyVersion("3.5.16.0")]

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6B0D2F4E-8A13-4C57-9E62-1F3A5B7C9D08}")]
    public class GeneratedAssemblyBasedOfflinePainter : IGeneratedAssemblyBasedOfflinePainter
    {
        public int ProjectHandle { get; private set; } = -1;

        public Guid ObjectGuid { get; private set; }

        public void Initialize(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public void DrawElement(IVisualElem elem, bool bOnlyStaticCheck, object paintBuffer, ByteOrder byteOrder, ref bool bStatic)
        {
            if (elem == null)
                throw new ArgumentNullException(nameof(elem));
        }
    }
}
