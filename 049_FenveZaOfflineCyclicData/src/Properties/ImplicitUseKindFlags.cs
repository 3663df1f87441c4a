using System;

namespace FenveZa.OfflineCyclicData.Properties
{
    /// <summary>
    /// A flag enum, so values must stay distinct powers of two; Default combines the first three.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        //The source code analyzer will identify implicit use for default kinds. Kinds are described above.
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        //Entity/symbol was read or called
        Access = 1,

        //Property/Field/Event/etc was set
        Assign = 2,

        //Type is instantiated and constructor with fixed signature is used (for example attribute)
        InstantiatedWithFixedConstructorSignature = 4,

        //Type is instantiated, however it is not known which constructor is invoked
        InstantiatedNoFixedConstructorSignature = 8
    }
}
