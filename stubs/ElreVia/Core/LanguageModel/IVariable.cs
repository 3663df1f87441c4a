// Stand-in for the host platform: a declared variable.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IVariable
    {
        bool GetFlag(VarFlag flag);

        string Name { get; }

        /// <summary>Where the variable lies; null before it is allocated.</summary>
        IDataLocation DataLocation { get; }

        IType Type { get; }

        ICompiledType CompiledType { get; }

        /// <summary>The value of the variable's attribute; null where it has none.</summary>
        string GetAttributeValue(string stAttribute);

        /// <summary>The names of the attributes declared for the variable.</summary>
        string[] Attributes { get; }

        bool HasAttribute(string stAttribute);

        /// <summary>The type as declared (before aliases are resolved).</summary>
        IType OriginalType { get; }

        /// <summary>The name as written in its declaration.</summary>
        string OrgName { get; }
    }
}
