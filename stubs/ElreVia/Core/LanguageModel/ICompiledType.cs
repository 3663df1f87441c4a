// Stand-in for the host platform: a compiled IEC type.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompiledType
    {
        TypeClass Class { get; }

        /// <summary>The type a reference refers to; the type itself for other types.</summary>
        ICompiledType DeRefType { get; }

        /// <summary>The type a pointer or reference points to; null for other types.</summary>
        ICompiledType BaseType { get; }

        /// <summary>The size of the type in bytes.</summary>
        int Size(IScope scope);
    }
}
