// Stand-in for the host platform: the compiled state of one application.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompileContext
    {
        System.Guid ApplicationGuid { get; }

        /// <summary>Null when the application has no POU of that name.</summary>
        ISignature GetSignature(string stName);

        /// <summary>The signature of the object of the project (null: it has none here).</summary>
        ISignature GetSignature(System.Guid objectGuid);

        /// <summary>The signature of the id; null for an id it has not.</summary>
        ISignature GetSignatureById(int nSignatureId);

        /// <summary>The compiled POU of the object of the project (null: none was compiled).</summary>
        ICompiledPOU GetCompiledPOU(System.Guid objectGuid);

        /// <summary>The scope of the application's global names.</summary>
        IScope CreateGlobalIScope();
    }
}
