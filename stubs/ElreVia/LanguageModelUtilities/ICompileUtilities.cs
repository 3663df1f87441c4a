// Stand-in for the host platform: the compile utilities: an expression parsed and typed in the scope of a signature.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface ICompileUtilities
    {
        /// <summary>The expression parsed and typed in the application's scope of the signature; its errors in the messages.</summary>
        IExpression ParseAndTypifyExpression(Guid applicationGuid, string stExpression, int nSignatureId, out IEnumerable<IMessage> messages);
    }
}
