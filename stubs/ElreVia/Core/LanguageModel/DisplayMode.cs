// Stand-in for the host platform: how a converter shows values.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum DisplayMode
    {
        Decimal,
        DisplayText,
        IEC_General,
        /// <summary>As the editors show values.</summary>
        EDITOR,
        Binary,
        Hexadecimal,
        /// <summary>The shortest form of a literal.</summary>
        Min,
        /// <summary>As an object's (structure's or array's) value is written.</summary>
        ObjectRepresentation,
        /// <summary>Any form (the caller does not mind).</summary>
        NonRelevant,
        Mnemonic,
        Long,
    }
}
