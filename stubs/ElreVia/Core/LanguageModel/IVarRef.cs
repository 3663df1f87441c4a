// Stand-in for the host platform: a reference to a variable of an application, to be watched.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IVarRef
    {
        IAddressInfo AddressInfo { get; }

        IExpression WatchExpression { get; }

        bool GetFlag(VarRefFlag flag);

        System.Guid ApplicationGuid { get; }

        /// <summary>The value of a constant expression; null for a variable.</summary>
        object ConstantValue { get; }
    }
}
