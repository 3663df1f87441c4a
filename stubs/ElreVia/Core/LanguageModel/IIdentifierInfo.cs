// Stand-in for the host platform: what an identifier in IEC text stands for.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IIdentifierInfo
    {
        UniversalIdentifierInfoFlags Flags { get; }

        IVariable Variable { get; }

        ISignature Signature { get; }

        string Name { get; }

        /// <summary>The comment of the declaration (null: none).</summary>
        string Comment { get; }

        /// <summary>The icon that shows the kind of the identifier.</summary>
        System.Drawing.Icon GetIcon();

        /// <summary>The declared type of the identifier (null: not known).</summary>
        IType Type { get; }
}
}
