/*
 * Finds the device that owns a project object and sends one request to it, blocking until the
 * reply arrives. GetCommsInfo walks up from an object to the nearest device and builds a protocol
 * and address only if the device's address is an ICTDeviceAddress. Callers must check its bool
 * result before using the outputs, since both are null on failure. Send opens a PollingCommsUser,
 * sets every timeout to one common value, dispatches the request by its runtime type name, then
 * pumps Windows Forms messages until a response is waiting.
 */
using System;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Communications.Python
{
    internal class CommsHelper
    {
        internal static bool GetCommsInfo(Guid objectGuid, out Protocol protocol, out CommsAddress address)
        {
            // The search starts at the given object and moves upward, so an application or child
            // object resolves to the device that contains it.
            IDeviceObject device = ProjectHelper.FindObjectAbove<IDeviceObject>(objectGuid);
            if (device != null)
            {
                if (device.CommunicationSettings.Address is ICTDeviceAddress ctAddress)
                {
                    protocol = ctAddress.CreateCommsProtocol();
                    address = ctAddress.CreateCommsAddress();
                    return true;
                }
            }

            protocol = null;
            address = null;
            return false;
        }

        internal static Tuple<T_RESPONSE_STATUS, ECMPUserResponse> Send(CommsAddress address, Protocol protocol, ECMPUserRequest request)
        {
            using (PollingCommsUser pcu = new PollingCommsUser())
            {
                pcu.Go(protocol);
                CommunicationsTimeouts timeouts = PollingCommsUser.Timeouts();
                // The same value is applied to each file timeout and to the default timeout
                // through the static SetTimeouts.
                var timeout = 15000;
                timeouts.FileWriteTimeout = timeout;
                timeouts.FileCreateTimeout = timeout;
                timeouts.FileReadTimeout = timeout;
                timeouts.FileDeleteTimeout = timeout;
                timeouts.FileCloseTimeout = timeout;
                timeouts.DefaultTimeout = timeout;
                PollingCommsUser.SetTimeouts(timeouts);

                string type = request.GetType().Name;

                // A request whose type name matches no case sends nothing, but the wait loop below
                // still runs.
                switch (type)
                {
                    case "ECMPResetRequest":
                        pcu.Reset(address, request as ECMPResetRequest);
                        break;
                    case "FileWriteDiskMessageRequest":
                        if (pcu.FileWriteDisk(address, request as FileWriteDiskMessageRequest) == T_STATUS.SUCCESS) { }
                        break;
                    case "ECMPReadRequest":
                        pcu.Read(address, request as ECMPReadRequest);
                        break;
                    case "ECMPWriteRequest":
                        pcu.Write(address, request as ECMPWriteRequest);
                        break;
                }

                object response = null;
                T_RESPONSE_STATUS responseStatus = 0;
                // DoEvents keeps the UI message queue moving while this thread polls; the loop
                // ends only when ResponseWaiting reports true.
                while (!pcu.ResponseWaiting(out response, out responseStatus))
                {
                    System.Windows.Forms.Application.DoEvents();
                }

                // The cast gives null when the response is not an ECMPUserResponse, so callers
                // check Item2 with type patterns.
                return new Tuple<T_RESPONSE_STATUS, ECMPUserResponse>(responseStatus, response as ECMPUserResponse);
            }
        }
    }
}
