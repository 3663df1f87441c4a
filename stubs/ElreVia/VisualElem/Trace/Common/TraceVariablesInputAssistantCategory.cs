// Stand-in for the host platform: the input assistant's category of an application's variables that a trace may
// record: the variables of the object's signature that the callback accepts.
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.InputAssistant;

namespace _3S.ElreVia.VisualElem.Trace.Common
{
    public class TraceVariablesInputAssistantCategory : IInputAssistantCategory
    {
        private readonly Guid _gdApplication;
        private readonly AcceptVariableEventHandler _callback;

        public TraceVariablesInputAssistantCategory(string stName, Guid gdApplication, AcceptVariableEventHandler callback)
        {
            Name = stName;
            _gdApplication = gdApplication;
            _callback = callback;
        }

        public string Name { get; }

        public bool EnableStructuredView => false;

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            ISignature signature = SystemInstances.LanguageModelMgr.GetCompileContext(_gdApplication)?.GetSignature(objectGuid);
            if (null == signature)
                return new IInputAssistantItem[0];
            return signature.All.Where(variable => null == _callback || _callback(null, signature, variable, signature, signature))
                .Select(variable => (IInputAssistantItem)new SingleNameInputAssistentItem(variable.Name, null)).ToArray();
        }
    }
}
