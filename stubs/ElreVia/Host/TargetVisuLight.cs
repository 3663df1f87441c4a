// Stand-in for the host platform: the check of the reduced ("light") target visualization. The stand-in's devices
// offer no reduced target visualization, so a visualization is never one for it, and every element and member is shown.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5B448458-C9AE-48D1-80B4-CBA642AC745C}")]
    public class TargetVisuLight : ITargetVisuLight
    {
        public void Initialize(int nProjectHandle, Guid gdObject)
        {
        }

        public bool IsTargetVisuLight() => false;

        public bool IsSupportedElementMember(IVisualElem elem, long lTypeNodeId, bool bRecursive) => true;

        public bool IsSupportedElement(string stElementName) => true;

        public TargetVisuLight()
        {
        }

        /// <summary>The check of the object (the visual manager) in the project.</summary>
        public TargetVisuLight(int nProjectHandle, Guid gdObject) => Initialize(nProjectHandle, gdObject);
}
}
