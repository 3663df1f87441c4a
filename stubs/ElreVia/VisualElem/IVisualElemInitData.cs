// Stand-in for the host platform: what a new element is made from: its signature, identifier and owning object.
using System;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemInitData
    {
        ISignature Signature { get; }

        string Identifier { get; }

        Guid OwningObjectGuid { get; }

        bool InitByDefault { get; }

        ISubElementType SubElementType { get; }
    }
}
