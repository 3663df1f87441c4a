/*
 * Polls a device on a background worker thread for the items the caller chooses, and posts each
 * result to the context that called Start. Start records that context and the pause length.
 * OnDoWork then opens one asynchronous comms user and loops until cancelled. Each pass sends a
 * diagnostic request and, only if that is answered, the drive-status and program-status requests,
 * one after another. Every answer comes through OnCommsUserResponse, which stores it in a shared
 * field and releases the handle GetResponse waits on, so only one request is outstanding at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FenveZa.CommsServer;

namespace FenveZa.ElreVia.Comms.Online_Services
{
  public class NgaApplicationMonitor : BackgroundWorker, INgaApplicationMonitor
  {
    private readonly Protocol _protocol;
    private readonly CommsAddress _address;
    private ASynchronousCommsUser _commsUser;
    private AsyncOperation _operation;
    private TimeSpan _period;
    /// <summary>
    /// Auto-reset, so each Set releases one WaitOne in GetResponse and re-arms for the next
    /// request.
    /// </summary>
    private readonly AutoResetEvent _wait = new AutoResetEvent(false);
    private object _response;
    /// <summary>
    /// Null until the first answer arrives, so the first status is always reported.
    /// </summary>
    private bool? _healthy;

    public bool IsMonitoring { get { return IsBusy; } }

    public event TaskMonitorUpdateDelegate MonitorUpdate;
    public event TaskMonitorStatusChangedDelegate StatusChanged;

    /// <summary>
    /// Does nothing while already running, so a second call changes neither the items nor the
    /// interval. The interval is in milliseconds; for example, 500 gives a half-second pause. The
    /// operation is created on the caller's thread, so later posts run on that thread's context.
    /// </summary>
    public void Start(IEnumerable<ApplicationMonitorItems> itemsToMonitor, double interval)
    {
      if (!IsBusy)
      {
        _operation = AsyncOperationManager.CreateOperation(null);
        _period = TimeSpan.FromMilliseconds(interval);
        RunWorkerAsync(itemsToMonitor);
      }
    }

    /// <summary>
    /// Pumps the message queue while the flag is pending, because the worker's completion, which
    /// clears it, runs on the starting context; a call from the UI thread would otherwise spin
    /// forever.
    /// </summary>
    public void Stop()
    {
      if (IsBusy)
      {
        CancelAsync();
        while (CancellationPending)
        {
          Application.DoEvents();
        }
      }
    }

    public NgaApplicationMonitor(Protocol protocol, CommsAddress address)
    {
      _protocol = protocol;
      _address = address;
      WorkerSupportsCancellation = true;
    }

    protected override void OnDoWork(DoWorkEventArgs e)
    {
      // A thread's name can be set only once, and a pooled worker thread may already carry one.
      if (Thread.CurrentThread.Name == null)
      {
        Thread.CurrentThread.Name = "Application Resource Monitoring Thread";
      }
      SetupCommsUser();
      while (!CancellationPending)
      {
        // Any IEnumerable passed to Start is accepted; a missing argument makes every pass do
        // nothing but sleep.
        var items = e.Argument as IEnumerable<ApplicationMonitorItems>;
        if (items != null)
        {
          ApplicationMonitorResult result = null;
          var diagResponse = GetResponse<ECMPDiagnosticResponse>(new ECMPDiagnosticRequest(T_DIAGNOSTIC_MODE.DIAGNOSTIC_GET_DATA, GetAttributes(items)));
          if (diagResponse != null)
          {
            result = new ApplicationMonitorResult(diagResponse);
            // Cancellation is checked before each follow-up request, so Stop does not wait on
            // further round trips.
            if (items.Contains(ApplicationMonitorItems.DriveStatus) && !CancellationPending)
            {
              var driveStatResponse = GetResponse<ECMPReadWithTypeResponse>(new ECMPReadWithTypeRequest(10, 101));
              if (driveStatResponse != null && driveStatResponse.ParameterValues.Any())
              {
                result.DriveStatus = (DriveStatus)driveStatResponse.ParameterValues[0].ValueAndStatus.Value.INTData;
              }
            }
            // The task information: the application's load as the Global task (free share of the core).
            if (items.Contains(ApplicationMonitorItems.TaskStatus))
            {
              // Free share is 100 minus the integer part of the usage. For example, usage of 37.6
              // gives 63, and a worst case of 82.9 gives 18.
              result.Tasks.Add(new MonitoredTaskObject { ID = TaskIds.Global, ResourceFree = 100 - (int)diagResponse.AppCoreUsagePercentage, ResourceFreeWorstCase = 100 - (int)diagResponse.AppCoreUsagePercentageWorstCase });
            }
            if (items.Contains(ApplicationMonitorItems.PlcProgramStatus) && !CancellationPending)
            {
              var programResponse = GetResponse<ECMPProgramStatusResponse>(new ECMPProgramStatusRequest());
              if (programResponse != null)
              {
                result.ProgramStatus = programResponse.ProgramStatus;
              }
            }
          }
          // Copied so that a handler removed after the null check cannot leave a null delegate. A
          // pass whose diagnostic request got no answer posts nothing.
          var evt = MonitorUpdate;
          if (evt != null && result != null)
          {
            _operation.Post(a => evt(result), null);
          }
        }
        // The pause comes after the requests, so one cycle is the interval plus the request time.
        Thread.Sleep(_period);
      }
      DisposeCommsUser();
    }

    /// <summary>
    /// Clears the last answer, hands the request to the matching send method, then blocks until the
    /// response callback sets _wait. It returns the answer only if it is of type T, and returns
    /// null at once when there is no comms user.
    /// </summary>
    private T GetResponse<T>(ECMPUserRequest request) where T : class
    {
      _response = null;
      if (_commsUser == null)
      {
        return null;
      }
      if (request is ECMPDiagnosticRequest)
      {
        _commsUser.GetDiagnostics(_address, (ECMPDiagnosticRequest)request);
      }
      else if (request is ECMPReadWithTypeRequest)
      {
        _commsUser.ReadWithType(_address, (ECMPReadWithTypeRequest)request);
      }
      else if (request is ECMPProgramStatusRequest)
      {
        _commsUser.GetProgramStatus(_address, (ECMPProgramStatusRequest)request);
      }
      _wait.WaitOne();
      return _response as T;
    }

    /// <summary>
    /// The try/finally makes sure that, even if StatusToString throws for an unlisted status, the
    /// answer is stored and the worker is released.
    /// </summary>
    private void OnCommsUserResponse(ASynchronousCommsUser user, object resonsedata, T_RESPONSE_STATUS status)
    {
      try
      {
        ReportStatus(status);
      }
      finally
      {
        _response = resonsedata;
        _wait.Set();
      }
    }

    /// <summary>
    /// Maps each item to one attribute, in order, and keeps repeats, so DriveStatus plus TaskStatus
    /// adds the core-usage attribute twice. An unlisted item throws out of OnDoWork.
    /// </summary>
    private static IEnumerable<T_DIAGNOSTIC_ATTRIBUTE> GetAttributes(IEnumerable<ApplicationMonitorItems> itemsToMonitor)
    {
      var result = new List<T_DIAGNOSTIC_ATTRIBUTE>();
      foreach (var item in itemsToMonitor)
      {
        switch (item)
        {
          // These need a diagnostic request to be sent, so each adds the core-usage
          // attribute.
          case ApplicationMonitorItems.DriveStatus:
          case ApplicationMonitorItems.PlcProgramStatus:
          case ApplicationMonitorItems.TaskStatus:
            result.Add(T_DIAGNOSTIC_ATTRIBUTE.DIAGNOSTIC_ATTRIBUTE_APP_CORE_USAGE_PERCENTAGE);
            break;
          case ApplicationMonitorItems.FreeMemory:
            result.Add(T_DIAGNOSTIC_ATTRIBUTE.DIAGNOSTIC_ATTRIBUTE_BYTES_OF_MEMORY_REMAINING);
            break;
          case ApplicationMonitorItems.DtsPerSec:
            result.Add(T_DIAGNOSTIC_ATTRIBUTE.DIAGNOSTIC_ATTRIBUTE_DTS_PER_SEC);
            break;
          case ApplicationMonitorItems.Tick:
            result.Add(T_DIAGNOSTIC_ATTRIBUTE.DIAGNOSTIC_ATTRIBUTE_TICK);
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
      return result;
    }

    private void SetupCommsUser()
    {
      if (_commsUser == null)
      {
        _commsUser = new ASynchronousCommsUser();
        _commsUser.Response += OnCommsUserResponse;
        _commsUser.Go(_protocol);
      }
    }

    /// <summary>
    /// Unsubscribes before disposing, and clears the field so that a later run builds a new user.
    /// </summary>
    private void DisposeCommsUser()
    {
      if (_commsUser == null)
      {
        throw new InvalidOperationException("An error has occurred - comms disposed");
      }
      _commsUser.Response -= OnCommsUserResponse;
      _commsUser.Dispose();
      _commsUser = null;
    }

    /// <summary>
    /// For example, answers OK, OK, Timeout, Timeout, OK raise (true, "OK"), then (false,
    /// "Timeout"), then (true, "OK"); the repeated answers raise nothing.
    /// </summary>
    private void ReportStatus(T_RESPONSE_STATUS status)
    {
      var up = status == T_RESPONSE_STATUS.RESPONSE_STATUS_OK;
      if (!_healthy.HasValue)
      {
        RaiseStatusEvent(up, StatusToString(status));
      }
      else if (_healthy != up)
      {
        RaiseStatusEvent(up, StatusToString(status));
      }
      _healthy = up;
    }

    private static string StatusToString(T_RESPONSE_STATUS status)
    {
      switch (status)
      {
        case T_RESPONSE_STATUS.RESPONSE_STATUS_OK:
          return @"OK";
        case T_RESPONSE_STATUS.RESPONSE_STATUS_FAILED_TO_TRANSMIT:
          return @"Failed to transmit";
        case T_RESPONSE_STATUS.RESPONSE_STATUS_TIMEOUT:
          return @"Timeout";
        case T_RESPONSE_STATUS.RESPONSE_STATUS_UNEXPECTED_RESULT:
          return @"Unexpected result";
        case T_RESPONSE_STATUS.RESPONSE_STATUS_FILE_NOT_OPEN:
          return @"File not open";
        case T_RESPONSE_STATUS.RESPONSE_STATUS_FILE_RESPONSE_ERROR:
          return @"File response error";
        case T_RESPONSE_STATUS.RESPONSE_STATUS_FILE_CLOSE_FAILED:
          return @"Failed to close file";
        case T_RESPONSE_STATUS.RESPONSE_STATUS_FILE_UNABLE_TO_READ_FROM_DISK:
          return @"Unable to read from disk";
        case T_RESPONSE_STATUS.RESPONSE_STATUS_FILE_WRITE_FAILED:
          return @"Failed to write file to disk";
        case T_RESPONSE_STATUS.RESPONSE_STATUS_FILE_DELETE_FAILED:
          return @"Failed to delete file";
        case T_RESPONSE_STATUS.RESPONSE_STATUS_COMMS_USER_UNRECOGNISED_REQUEST:
          return @"unrecognised request";
        default:
          throw new ArgumentOutOfRangeException("status");
      }
    }

    /// <summary>
    /// Unlike MonitorUpdate, this is raised directly on the calling thread, not posted through
    /// _operation.
    /// </summary>
    private void RaiseStatusEvent(bool healthy, string text)
    {
      if (StatusChanged != null)
      {
        StatusChanged(healthy, text);
      }
    }
  }
}
