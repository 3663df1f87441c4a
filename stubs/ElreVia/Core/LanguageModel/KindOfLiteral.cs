// Stand-in for the host platform: the kinds of literal values.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum KindOfLiteral
    {
        Bool,
        Signed,
        Unsigned,
        Float,
        String,
        klBool = Bool, klSigned = Signed, klUnsigned = Unsigned, klFloat = Float, klString = String,
        SignedLong = Signed, UnsignedLong = Unsigned,
        magSignedInt = Signed, magUnsignedInt = Unsigned,
    }
}
