// Stand-in for the host platform: an application as the online manager sees it, on a plain
// stand-in controller that keeps the values written to the application's variables (by
// expression) and answers its watches from them (a suspended watch reads nothing); a variable
// never written holds 0. Login and
// logout go through the online manager.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    public class OnlineApplication : IOnlineApplication
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Watch> _watches = new List<Watch>();

        private readonly Guid _applicationGuid;

        public OnlineApplication()
        {
        }

        public OnlineApplication(Guid applicationGuid)
        {
            _applicationGuid = applicationGuid;
        }

        public bool IsLoggedIn { get; internal set; }

        /// <summary>Writes what a download of the logged-in application sends: the code of each POU of its
        /// compile information, in their order.</summary>
        public void StreamDownloadCommand(System.IO.BinaryWriter writer)
        {
            if (!IsLoggedIn)
                throw new InvalidOperationException("The application is not logged in.");
            var context = _3S.ElreVia.Core.SystemInstances.LanguageModelMgr.GetCompileContext(_applicationGuid) as ICompileContext10;
            foreach (ICompiledPOU pou in context?.GetAllCompiledPOUsEx() ?? new ICompiledPOU[0])
                pou.CompiledCode?.GetCode(writer);
        }

        public ApplicationState ApplicationState { get; internal set; }

        internal IOnlineVarRef CreateWatch(VarRef varRef)
        {
            var watch = new Watch(this, varRef);
            _watches.Add(watch);
            return watch;
        }

        public void WriteVariables(IOnlineVarRef[] varRefs)
        {
            if (!IsLoggedIn)
                throw new InvalidOperationException("The application is not logged in.");
            foreach (Watch watch in varRefs.Cast<Watch>())
                _values[watch.Expression] = Convert.ChangeType(watch.PreparedValue, watch.ValueType);
            foreach (Watch watch in _watches.Where(w => varRefs.Cast<Watch>().Any(v => string.Equals(v.Expression, w.Expression, StringComparison.OrdinalIgnoreCase))).ToList())
                watch.Read();
        }

        private static readonly Dictionary<TypeClass, Type> s_types = new Dictionary<TypeClass, Type>
        {
            { TypeClass.Bool, typeof(bool) }, { TypeClass.Byte, typeof(byte) }, { TypeClass.USInt, typeof(byte) }, { TypeClass.SInt, typeof(sbyte) },
            { TypeClass.Word, typeof(ushort) }, { TypeClass.UInt, typeof(ushort) }, { TypeClass.Int, typeof(short) }, { TypeClass.DWord, typeof(uint) },
            { TypeClass.UDInt, typeof(uint) }, { TypeClass.DInt, typeof(int) }, { TypeClass.Real, typeof(float) },
        };

        private sealed class Watch : IOnlineVarRef
        {
            private readonly OnlineApplication _application;
            private readonly TypeClass _type;

            public Watch(OnlineApplication application, VarRef varRef)
            {
                _application = application;
                Expression = varRef.Expression;
                _type = ((StPou.CompiledType)varRef.WatchExpression.Type).Class;
            }

            public string Expression { get; }

            public Type ValueType => s_types.TryGetValue(_type, out Type type) ? type : typeof(long);

            public VarRefState State => _application.IsLoggedIn ? VarRefState.Succeeded : VarRefState.None;

            public object Value => _application._values.TryGetValue(Expression, out object value) ? value : Convert.ChangeType(0, ValueType);

            public byte[] RawValue
            {
                get
                {
                    byte[] bytes = Value is float f ? BitConverter.GetBytes(f) : BitConverter.GetBytes(Convert.ToInt64(Value));
                    return bytes.Take(new RiscCodeAdapter().GetTypeSize(_type)).ToArray();
                }
            }

            public object PreparedValue { get; set; }

            public event OnlineVarRefEventHandler Changed;

            public void Read()
            {
                if (!_bSuspended)
                    Changed?.Invoke(this);
            }

            private bool _bSuspended;

            public void SuspendMonitoring() => _bSuspended = true;

            /// <summary>Monitoring again reads the value at once.</summary>
            public void ResumeMonitoring()
            {
                _bSuspended = false;
                Read();
            }

            public void Release() => _application._watches.Remove(this);
        }
    }
}
