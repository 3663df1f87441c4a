/*
 * Queues write requests and sends them one at a time through an asynchronous comms user. Process
 * takes the oldest request under the lock and writes it. It runs on every 50 ms timer tick after
 * Go, and also on every response from the comms user. Stop sets Stopping and attaches an extra
 * tick handler. Once no queued request holds a parameter with ID 0x26, that handler calls OnStop,
 * which clears the queue and stops the comms user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.CommsServer;

namespace FenveZa.MotionManager.Comms
{
    internal class ECMPRequestQueue
    {
        ASynchronousCommsUser _commsUser;

        CommsAddress _commsAddress;

        private System.Windows.Forms.Timer _timer;

        public bool Stopping { get; private set; }

        private List<ECMPWriteRequest> _msgQueue = new List<ECMPWriteRequest>();

        public ECMPRequestQueue(CommsAddress Address)
        {
            if(_commsUser == null)
            {
                _commsUser = new ASynchronousCommsUser();
                _commsUser.Go(Protocol.EthernetProtocol());
                // Removing the handler before adding it keeps MUser_Response from being attached
                // twice.
                _commsUser.Response -= new ASynchronousCommsUser.ResponseHandler(this.MUser_Response);
                _commsUser.Response += new ASynchronousCommsUser.ResponseHandler(this.MUser_Response);
                _commsAddress = Address;
            }
            Stopping = false;
        }

        private void MUser_Response(ASynchronousCommsUser User,
              object TheResponseData,
              T_RESPONSE_STATUS Status)
        {
            Process();
        }

        public void AddRequest(ECMPWriteRequest Request)
        {
            lock(_msgQueue)
            {
                _msgQueue.Add(Request);
            }
        }

        public void Go()
        {
            // A Windows Forms timer raises Tick on the thread that runs the message loop, so Go
            // needs one.
            _timer = new System.Windows.Forms.Timer();

            _timer.Interval = 50;

            _timer.Tick += new EventHandler((sender2, args) =>
            {
                Process();
            });

            _timer.Start();
            _timer.Enabled = true;
        }

        public void Stop()
        {
            // If Go was never called there is no timer to wait on, so shutdown happens at once.
            Stopping = true;
            if(_timer != null)
            {
                _timer.Tick += new EventHandler(_timer_Stopping);
            }
            else
            {
                OnStop(false);
            }
        }

        private void _timer_Stopping(object sender, EventArgs e)
        {
            lock(_msgQueue)
            {
                // This runs on each tick alongside Process. An empty queue, or one without
                // parameter 0x26, ends the wait.
                if(_msgQueue.Count == 0 || 
                    !_msgQueue.Any(m => m.Parameters.Any(p => p.ParameterID.Parameter == 0x26)))
                {
                    OnStop(true);
                }
            }
        }

        private void OnStop(bool stopTimer)
        {
            if(stopTimer)
            {
                try
                {
                    _timer.Stop();
                    _timer.Dispose();
                    _timer = null;
                }
                catch(Exception)
                { }
            }
            // Clearing the queue under the lock keeps a concurrent AddRequest or Process from
            // touching it mid-clear.
            lock(_msgQueue)
            {
                _msgQueue.Clear();
                _commsUser.Stop();
            }

            Stopping = false;
        }        

        private void Process()
        {    
            ECMPWriteRequest msg = null;
            // Removing the head inside the lock hands each request to exactly one Process call.
            lock(_msgQueue)
            {
                if(_msgQueue.Count != 0)
                {
                    msg = _msgQueue[0];
                    _msgQueue.RemoveAt(0);
                }
            }

            if(msg != null)
            {
                _commsUser.Write(_commsAddress, msg);
            }
        }
    }
}
