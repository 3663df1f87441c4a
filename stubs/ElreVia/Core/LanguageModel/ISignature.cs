// Stand-in for the host platform: the compiled signature of a POU, DUT or GVL.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISignature
    {
        string Name { get; }

        /// <summary>The name as written in its declaration.</summary>
        string OrgName { get; }

        Guid ObjectGuid { get; }

        Operator POUType { get; }

        /// <summary>Where the data of a function's instance lies; null for none.</summary>
        IDataLocation FPDataLocation { get; }

        ISignature GetSubSignature(string stName);

        bool HasAttribute(string stAttribute);

        /// <summary>The value of the attribute; empty where it is given without one.</summary>
        string GetAttributeValue(string stAttribute);

        /// <summary>All variables of the signature.</summary>
        IVariable[] All { get; }

        /// <summary>The variable of the id (its index among All); null for an id it has not.</summary>
        IVariable this[int nVariableId] { get; }

        /// <summary>The variables that keep their values between calls.</summary>
        IVariable[] Statics { get; }
        IVariable[] AllInputs { get; }

        IVariable[] Outputs { get; }

        bool GetFlag(SignatureFlag flag);

        /// <summary>The bytes of the instance (or of a function's parameters).</summary>
        int Size { get; }

        /// <summary>The bytes of the frame's callee area (the locals).</summary>
        int CalleeSize { get; }

        int ParentSignatureId { get; }

        /// <summary>The signature's id in its compile context.</summary>
        int Id { get; }

        /// <summary>Empty for the project's own POUs, else the library the signature comes from.</summary>
        string LibraryPath { get; }
}
}
