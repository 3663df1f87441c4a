// Stand-in for the host platform: names the application about to be compiled; the handlers add
// their messages to the build's messages.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.Core.LanguageModel
{
    public class BeforeCompileEventArgs : CompileEventArgs
    {
        private readonly List<IMessage> _messages = new List<IMessage>();

        public BeforeCompileEventArgs(Guid applicationGuid)
            : base(applicationGuid)
        {
        }

        public void AddMessage(IMessage message) => _messages.Add(message);

        /// <summary>The messages the handlers added.</summary>
        public IEnumerable<IMessage> Messages => _messages;
    }
}
