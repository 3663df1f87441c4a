// Stand-in for the host platform: a compiled IEC type.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompiledType
    {
        TypeClass Class { get; }

        /// <summary>The type a reference refers to; the type itself for other types.</summary>
        ICompiledType DeRefType { get; }

        /// <summary>The bytes of a value of the type.</summary>
        int Size(IScope scope);
    }
}
