using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The static elements of a visualization: those that the editor marked as statically paintable when it saved
    /// them (member __StaticElementMember). They need no code of their own: the runtime draws them from their paint
    /// commands, which the offline painter makes once at build.
    /// </summary>
    internal class StaticElementOptimizer
    {
        /// <summary>The member in which the editor notes whether an element is static.</summary>
        internal const string STATIC_ELEMENT_MEMBER = "__StaticElementMember";

        /// <summary>Whether the editor marked the element as static.</summary>
        internal static bool IsStaticElement(IVisualElem elem)
        {
            return elem?.GetVisualElemMember(STATIC_ELEMENT_MEMBER)?.Value is bool bStatic && bStatic;
        }

        /// <summary>The elements of the list that are not static, in their order, with the list's background (the Paint reads it there).</summary>
        internal static IVisualElemList GetElementListWithoutStaticElements(IVisualElemList elements, int nProjectHandle, Guid objectGuid)
        {
            Debug.Assert(elements != null, "elements != null");
            return new PELTELOR.ElreVia.VisualElem.VisualElemList(elements.Where(e => !IsStaticElement(e)).ToList()) { Background = (elements as IVisualElemList3)?.Background };
        }

        /// <summary>
        /// The paint commands of the list's static elements, drawn by the offline painter of the visualization in the
        /// device's byte order.
        /// </summary>
        internal IStaticElementBuffer GetStaticElementBuffer(IVisualElemList elements, int nProjectHandle, Guid objectGuid, Guid applicationGuid, ByteOrder byteOrder)
        {
            Debug.Assert(elements != null, "elements != null");

            var buffer = new StaticElementBuffer();
            IGeneratedAssemblyBasedOfflinePainter painter = APEnvironment.CreateGeneratedAssemblyBasedOfflinePainter();
            painter.Initialize(nProjectHandle, objectGuid);
            foreach (IVisualElem elem in elements.Where(IsStaticElement))
            {
                bool bStatic = true;
                painter.DrawElement(elem, false, buffer.Commands, byteOrder, ref bStatic);
            }
            return buffer;
        }

        /// <summary>The buffer the painter draws into: it adds each command (its bytes) to Commands.</summary>
        private class StaticElementBuffer : IStaticElementBuffer
        {
            public IList<byte[]> Commands { get; } = new List<byte[]>();

            public int CommandCount => Commands.Count;

            public byte[] Data => Commands.SelectMany(c => c).ToArray();
        }
    }
}
