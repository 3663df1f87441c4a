// Stand-in for the host platform: an application as the online manager sees it, with the
// connection to its device, on a plain stand-in controller that keeps the values written to the
// application's variables (by expression) and answers its watches from them (a suspended watch
// reads nothing); a variable never written holds 0. Login and logout go through the online
// manager. Its download is the code of its compile information (online or offline), or else the code
// that the language-model manager generated for it last; the download's CRC file goes beside the
// file it is written to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    public class OnlineApplication : IOnlineApplication2, IOnlineApplication14
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Watch> _watches = new List<Watch>();

        public OnlineApplication(Guid applicationGuid, IOnlineDevice onlineDevice)
        {
            ApplicationGuid = applicationGuid;
            OnlineDevice = onlineDevice;
        }

        public Guid ApplicationGuid { get; }

        public bool IsLoggedIn { get; internal set; }

        public event AfterApplicationLoginEventHandler AfterApplicationLogin;

        public event AfterApplicationLogoutEventHandler AfterApplicationLogout;

        /// <summary>The online manager reports the login or logout of the application.</summary>
        internal void RaiseLoggedIn(bool bLoggedIn, OnlineEventArgs e)
        {
            if (bLoggedIn)
                AfterApplicationLogin?.Invoke(this, e);
            else
                AfterApplicationLogout?.Invoke(this, e);
        }

        public IOnlineDevice OnlineDevice { get; }

        private static OnlineManager Manager => (OnlineManager)_3S.ElreVia.Core.SystemInstances.OnlineMgr;

        /// <summary>A program is loaded on the controller while the application is logged in.</summary>
        public OperatingState OperatingState => IsLoggedIn ? OperatingState.program_loaded : OperatingState.none;

        public void Start() => Manager.SetState(ApplicationGuid, ApplicationState.Run);

        public void Stop() => Manager.SetState(ApplicationGuid, ApplicationState.Stop);

        public void Logout() => Manager.Logout(ApplicationGuid);

        /// <summary>Logs the application in, running (bTest: only answers that it can).</summary>
        public bool Login(bool bTest)
        {
            if (!bTest)
                Manager.Login(ApplicationGuid, ApplicationState.Run);
            return true;
        }

        /// <summary>The controller resets the application: every variable written holds its initial value (0) again, and it stops.</summary>
        public void Reset(ResetOption option)
        {
            lock (_values)
                _values.Clear();
            ((_3S.ElreVia.Host.OnlineManager)_3S.ElreVia.Core.SystemInstances.OnlineMgr).SetState(ApplicationGuid, ApplicationState.Stop);
        }

        /// <summary>Writes what a download of the application sends: for an application with compile
        /// information (logged in, or offline for a boot application) the code of each POU of it, in their order; else the code
        /// generated last (none: it throws). The CRC of what was written goes to a ".crc" file beside a file
        /// written to.</summary>
        public void StreamDownloadCommand(BinaryWriter writer)
        {
            var context = _3S.ElreVia.Core.SystemInstances.LanguageModelMgr.GetCompileContext(ApplicationGuid) as ICompileContext10;
            byte[] code;
            if (context != null)
            {
                using (var stream = new MemoryStream())
                using (var compiled = new BinaryWriter(stream))
                {
                    foreach (ICompiledPOU pou in context.GetAllCompiledPOUsEx() ?? new ICompiledPOU[0])
                        pou.CompiledCode?.GetCode(compiled);
                    compiled.Flush();
                    code = stream.ToArray();
                }
            }
            else
                code = ((LanguageModelManager)_3S.ElreVia.Core.SystemInstances.LanguageModelMgr).GetGeneratedCode(ApplicationGuid)
                    ?? throw new InvalidOperationException("The application has no generated code: build it first.");
            writer.Write(code);
            writer.Flush();
            if (writer.BaseStream is FileStream file)
                File.WriteAllBytes(Path.ChangeExtension(file.Name, ".crc"), BitConverter.GetBytes(Crc32(code)));
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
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
                _watchExpression = varRef.WatchExpression;
                _type = ((StPou.CompiledType)varRef.WatchExpression.Type).Class;
            }

            public string Expression { get; }

            private readonly IExpression _watchExpression;

            IExpression IOnlineVarRef.Expression => _watchExpression;

            /// <summary>The application stand-in forces no values.</summary>
            public bool Forced => false;

            public string GetStateMessage() => _application.IsLoggedIn ? string.Empty : "The application is not logged in.";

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
