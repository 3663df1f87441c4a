/*
 * Presents an IO device's application as an online application, so that login, logout, download
 * and run-state changes can be driven through the online interface. Initialize stores the
 * application GUID. The OnlineDevice property uses it to find the application object in the
 * primary project, then the device that object names. Login raises BeforeApplicationLogin, which
 * can cancel it, and reads the CRC32 of the device's cyclic config file into CodeId and DataId. It
 * then marks the application logged in and running and raises AfterApplicationLogin. Logout and
 * Download follow the same pattern: a cancelable Before event, a state change, then an After
 * event.
 */
using System;
using System.IO;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms.Firmware;

namespace FenveZa.ElreVia.Comms.Online_Services
{
    [TypeGuid( "{DF716F00-D20E-4D7D-9830-ABA2536F187C}" )]
    class IoOnlineApplication:ICustomOnlineApplication
    {

        /// <summary>
        /// Set only by Initialize and exposed as ApplicationGuid; the device lookup keys on it, so
        /// Initialize must run before Login or Download.
        /// </summary>
        Guid _onlapplobjectguid;

        /// <summary>
        /// Runs once, before the first instance of this type is created or any static member is
        /// used, so the login monitoring setup happens exactly once per process.
        /// </summary>
        static IoOnlineApplication()
        {
            CTDeviceFirmwareVersionProperty.InitLoginMonitoring();
        }

        /// <summary>
        /// Null both when no device can be resolved and when the resolved device is not an
        /// IoOnlineDevice, so callers must check before sending requests.
        /// </summary>
        private IoOnlineDevice IoOnlineDevice
        {
            get
            {
                return OnlineDevice as IoOnlineDevice;
            }
        }

        /// <summary>
        /// Returns true whenever no subscriber cancels; bTest is not read.
        /// </summary>
        public bool Login( bool bTest )
        {

            if( this.BeforeApplicationLogin != null )
            {
                var args = new OnlineCancelEventArgs( this.ApplicationGuid );
                this.BeforeApplicationLogin( this, args );

                // A subscriber cancels the login by setting Exception on the shared args;
                // IsLoggedIn and the ids are then left unchanged.
                if( args.Exception != null )
                {
                    return false;
                }
            }

            // The CRC of this file on the device serves as the identity of the loaded
            // configuration.
            FileInfoRequest req = new FileInfoRequest( "/ecmp/cyclic/config.sml", T_FILE_ATTRIBUTE_TYPE.COMPLETE_FILE );
            FileInfoResponse response;

            // If the device is missing or the request does not return OK, CodeId and DataId keep
            // their previous values, but the login below still succeeds.
            if( (
                this.IoOnlineDevice != null ) &&
                (this.IoOnlineDevice.SendRequest<FileInfoResponse>( req, out response ) == T_RESPONSE_STATUS.OK) )
            {
                // Only the first attribute entry of the response is read.
                var fileinfo = response.FileAttributes[0];

                int crc = fileinfo.CRC32;
                // Code and data ids are both derived from the same CRC, so they are always equal
                // after a successful request; for example, CRC 1 gives the GUID
                // 00000001-0000-0000-0000-000000000000 on a little-endian machine.
                CodeId = Int2Guid( crc );
                DataId = Int2Guid( crc );

            }

            // State is set before AfterApplicationLogin fires, so its handlers already see a
            // logged-in, running application.
            IsLoggedIn = true;
            ApplicationState = ApplicationState.run;

            // Copying the delegate to a local means a handler that unsubscribes between the null
            // check and the call cannot make the call fail.
            var h = this.AfterApplicationLogin;
            if( h != null )
            {
                h( this,  new OnlineEventArgs(this.ApplicationGuid) );
            }

            return IsLoggedIn;
        }

        public void CreateAppOnDevice( string stParentObjectName )
        {
            throw new NotImplementedException();
        }

        public IAsyncResult BeginLogin( AsyncCallback callback, object state )
        {
            throw new NotImplementedException();
        }

        public void EndLogin( IAsyncResult asyncResult )
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only IsLoggedIn changes; ApplicationState and CodeId/DataId keep their values after
        /// logout.
        /// </summary>
        public void Logout()
        {
            if( this.BeforeApplicationLogout != null )
            {
                var args = new OnlineCancelEventArgs( this.ApplicationGuid );
                this.BeforeApplicationLogout( this, args );
                // When a subscriber sets Exception, the method returns early and the application
                // stays logged in.
                if( args.Exception != null )
                {
                    return;
                }
            }
            
            IsLoggedIn = false;

            var h = this.AfterApplicationLogout;
            if( h != null )
            {
                h( this, new OnlineEventArgs(this.ApplicationGuid) );
            }
        }

        public IAsyncResult BeginLogout( AsyncCallback callback, object state )
        {
            throw new NotImplementedException();
        }

        public void EndLogout( IAsyncResult asyncResult )
        {
            throw new NotImplementedException();
        }

        public void Download( bool bOnlineChange )
        {
            if( this.BeforeApplicationDownload != null )
            {
                var args = new OnlineCancelEventArgs( this.ApplicationGuid );
                this.BeforeApplicationDownload( this, args );
                if( args.Exception != null )
                {
                    // A canceled download shows the subscriber's exception message, then logs out.
                    // That logout raises its own Before/After logout events, and those can
                    // themselves cancel it.
                    SystemInstances.Engine.Frame.MessageService.Prompt( args.Exception.Message, PromptChoice.OK, PromptResult.OK );
                    this.Logout();
                    return;
                }
            }

            // The download transfers nothing to the device; it only marks the program as loaded
            // and notifies listeners.
            this.OperatingState = OperatingState.program_loaded;

            var h = this.AfterApplicationDownload;
            if( h != null )
            {
                h( this, new OnlineDownloadEventArgs( this.ApplicationGuid, KindOfDownloadCommand.Other ) );
            }

            // Runs after the After handlers, so the language model's download context is updated
            // only once a download has not been canceled.
            SystemInstances.LanguageModelMgr.UpdateDownloadContext(this.ApplicationGuid);
        }

        public void StreamDownloadCommand( BinaryWriter writer )
        {
            throw new NotImplementedException();
        }

        public IAsyncResult BeginDownload( AsyncCallback callback, object state, bool bOnlineChange )
        {
            throw new NotImplementedException();
        }

        public void EndDownload( IAsyncResult asyncResult )
        {
            throw new NotImplementedException();
        }

       
        public void WriteVariables( IOnlineVarRef[] variables)
        {
        }

        public void ForceVariables( IOnlineVarRef[] variables)
        {
            throw new NotImplementedException();
        }

        public bool ReleaseForceValues()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Start, Stop and SingleCycle only change the locally held ApplicationState; they send
        /// nothing to the device and do not raise ApplicationStateChanged.
        /// </summary>
        public void Start()
        {
            this.ApplicationState = ApplicationState.run;
        }

        public void Stop()
        {
            this.ApplicationState = ApplicationState.stop;
        }

        public void SingleCycle()
        {
            this.ApplicationState = ApplicationState.single_cycle;
        }

        public void Reset( ResetOption option )
        {
        }

        public void SetPermanentBreakpoint( ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount)
        {
            throw new NotImplementedException();
        }

        public void ClearPermanentBreakpoint( ICompiledPOU compiledPOU, IBreakpoint breakpoint )
        {
            throw new NotImplementedException();
        }

        public void SetTemporaryBreakpoint( ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath, string[] tasks )
        {
            throw new NotImplementedException();
        }

        public void SetNextStatement( IBreakpoint breakpoint, ICompiledPOU compiledPOU )
        {
            throw new NotImplementedException();
        }

        public void AddMonitoringExpression( IMonitoringExpression monexp)
        {
            throw new NotImplementedException();
        }

        public void RemoveMonitoringExpression(IMonitoringExpression monexp)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Recomputed on every access, so it follows changes to the primary project and to the
        /// online manager. It is null whenever GetOnlApplObjectFromGuid finds no application
        /// object.
        /// </summary>
        public IOnlineDevice OnlineDevice
        {
            get
            {
                IOnlineApplicationObject oapplobj = GetOnlApplObjectFromGuid( ApplicationGuid );
                if( oapplobj == null )
                {
                    return null;
                }

                return SystemInstances.OnlineMgr.GetOnlineDevice( oapplobj.DeviceGuid );
            }
        }

        public Guid CodeId { get; private set; }

        public Guid DataId { get; private set; }

        public int ApplicationSessionId { get; private set; }

        public bool IsLoggedIn { get; private set; }

        public IOnlineVarRef[] PreparedVarRefs { get; private set; }
        
        public ApplicationState ApplicationState { get; private set; }

        public OperatingState OperatingState { get; private set; }

        public IDataLocation CurrentPosition { get; private set; }
        
        public int CurrentHitCount { get; private set; }

        public ICallStackEntry[] CallStack { get; private set; }

        public string CurrentInstancePath { get; private set; }

        public IVarRef CurrentInstanceVarRef { get; private set; }

        public Guid ApplicationGuid => _onlapplobjectguid;

        public event BeforeApplicationLoginEventHandler BeforeApplicationLogin;

        public event AfterApplicationLoginEventHandler AfterApplicationLogin;

        public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;

        public event AfterApplicationLogoutEventHandler AfterApplicationLogout;

        public event ApplicationStateChangedEventHandler ApplicationStateChanged;

        public event OperatingStateChangedEventHandler OperatingStateChanged;

        public event CurrentPositionChangedEventHandler CurrentPositionChanged;

        /// <summary>
        /// Only the application GUID is kept; the object itself is looked up again each time
        /// OnlineDevice is read.
        /// </summary>
        public void Initialize( IOnlineApplicationObject oapplobj )
        {
            if( oapplobj == null )
            {
                throw new ArgumentNullException( "oapplobj" );
            }

            this._onlapplobjectguid = oapplobj.ApplicationGuid;
        }

        public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

        public event DuringApplicationDownloadEventHandler DuringApplicationDownload;

        public event AfterApplicationDownloadEventHandler AfterApplicationDownload;

        public void CreateBootProject()
        {

        }

        public void GetPersistentInfo( out uint uiCRC, out uint uiLength )
        {
            throw new NotImplementedException();
        }

        public void ReinitAppOnDevice( string stParentAppName, bool bForceCreate )
        {
        }

        public IOnlineVarRef[] GetForcedVarRefs()
        {
            throw new NotImplementedException();
        }

        public event OnForcingVariablesEventHandler OnForcingVariables;

        public event OnWritingVariablesEventHandler OnWritingVariables;

        public void DownloadSystemApplication( string stLibraryId )
        {
            throw new NotImplementedException();
        }

        public void CheckFileConsistency( out bool bBootProjectUpToDate, out bool bArchiveUpToDate )
        {
            throw new NotImplementedException();
        }

        public event BeforeOfflineBootApplicationEventHandler BeforeOfflineBootapplication;

        public event AfterOfflineBootApplicationEventHandler AfterOfflineBootapplication;

        public event AfterApplicationResetEventHandler AfterApplicationReset;

        public IOnlineApplicationInfo ReadApplicationInfo()
        {
            return null;
        }

        public void StreamDownloadCommandForHexFile( BinaryWriter writer )
        {
            throw new NotImplementedException();
        }

        public void DownloadNoGenerateCode( bool bOnlineChange )
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Always reports false, and the setter discards the value, so FlowControlEnabledChanged is
        /// never raised here.
        /// </summary>
        public bool FlowControlEnabled
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public event EventHandler FlowControlEnabledChanged;

        public void AddFlowExpression( IMonitoringExpression monexp )
        {
        }

        public void RemoveFlowExpression( IMonitoringExpression monexp )
        {
        }

        public void SuspendFlowExpression( IMonitoringExpression monexp )
        {
        }

        public void ResumeFlowExpression( IMonitoringExpression monexp )
        {
        }

        public event AfterApplicationDownload2EventHandler AfterApplicationDownload2;

        public IApplicationContent ReadApplicationContent()
        {
            return null;
        }

        /// <summary>
        /// Returns null in three cases: there is no primary project, the object manager throws, or
        /// the stored object is not an IOnlineApplicationObject. Callers therefore see one null
        /// result for every kind of failure.
        /// </summary>
        private static IOnlineApplicationObject GetOnlApplObjectFromGuid( Guid guidOnlApplObj )
        {
            IMetaObject metaObject;

            try
            {
                if( SystemInstances.Engine.Projects.PrimaryProject != null )
                {
                    metaObject = SystemInstances.ObjectMgr.GetObjectToRead( SystemInstances.Engine.Projects.PrimaryProject.Handle, guidOnlApplObj );
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }

            // The null-conditional guards against a null meta object, and the as-cast yields null
            // for any other object type.
            return ( metaObject?.Object ) as IOnlineApplicationObject;
        }

        /// <summary>
        /// Places the int's bytes, in BitConverter's machine byte order, into the first four of
        /// sixteen bytes and zeroes the rest. Guid2Int(Int2Guid(x)) returns x for any x, negative
        /// CRCs included.
        /// </summary>
        public static Guid Int2Guid( int value )
        {
            byte[] bytes = new byte[16];
            BitConverter.GetBytes( value ).CopyTo( bytes, 0 );
            return new Guid( bytes );
        }

        /// <summary>
        /// Reads back only the first four bytes of the GUID, so any two GUIDs that differ only in
        /// the remaining twelve bytes map to the same int.
        /// </summary>
        public static int Guid2Int( Guid value )
        {
            return BitConverter.ToInt32( value.ToByteArray(), 0 );
        }

    }
}
