// Stand-in for the host platform: the instance of a method call, kept between its assignment and the call.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICallInstanceExpression : IExpression
    {
        /// <summary>True where the instance is assigned, false where the call reads it.</summary>
        bool WriteAccess { get; }

        IIntermediateValueLocation IntermediateValueLocation { get; }
    }
}
