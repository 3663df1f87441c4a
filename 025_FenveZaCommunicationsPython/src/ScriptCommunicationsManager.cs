/*
 * Script-facing device operations keyed by an application Guid: reset, restore defaults, and read,
 * write or probe a parameter. Each method first resolves the protocol and address through
 * CommsHelper.GetCommsInfo. It returns false or null when no suitable device is found, otherwise
 * it sends one or two blocking requests through CommsHelper.Send. Success is judged from the
 * response status and, for writes and existence checks, also from the parameter access status.
 */
using System;
using System.Data;
using System.Linq;
using _3S.ElreVia.ScriptEngine;
using FenveZa.CommsServer;

namespace FenveZa.Communications.Python
{
    internal class ScriptCommunicationsManager : IScriptCommunicationsManager
    {
        private IScriptExecutor4 _executor;

        public ScriptCommunicationsManager(IScriptExecutor executor)
        {
            // A NoNullAllowedException here propagates out of the driver's OnDriverLoad, so the
            // "comms" object is never provided.
            _executor = executor as IScriptExecutor4;
            if (_executor == null)
            {
                throw new NoNullAllowedException("IScriptExecutor4 is required for the python script engine");
            }
        }

        public bool reset_device(Guid applicationGuid)
        {
            if (CommsHelper.GetCommsInfo(applicationGuid, out Protocol protocol, out CommsAddress address))
            {
                var response = CommsHelper.Send(address, protocol, new ECMPResetRequest(ResetType.Simple));
                // True only when the Simple reset request comes back with SUCCESS.
                return response.Item1 == T_RESPONSE_STATUS.SUCCESS;
            }
            return false;
        }

        public bool default_device(Guid applicationGuid)
        {
            if (CommsHelper.GetCommsInfo(applicationGuid, out Protocol protocol, out CommsAddress address))
            {
                // A positive option address selects the option-module path, and zero or below
                // selects the drive path. For example, an option address of 100 gives offset 114.
                if (address.OptionAddressAsInteger > 0)
                {
                    //Write 0x08 to OptionOffset + 14 to force a default
                    int offset = address.OptionAddressAsInteger + 14;
                    // The write goes to a CommsAddress derived from the original with 0. The reset
                    // that follows uses the original address. A failed write returns false without
                    // resetting.
                    var response = CommsHelper.Send(new CommsAddress(address, 0), protocol, new ECMPWriteRequest(0, offset, 8, 0));
                    if (response.Item1 == T_RESPONSE_STATUS.SUCCESS)
                    {
                        var responseReset = CommsHelper.Send(address, protocol, new ECMPResetRequest(ResetType.Simple));
                        return responseReset.Item1 == T_RESPONSE_STATUS.SUCCESS;
                    }
                }
                else
                {
                    //Write 0x0A to drive menu 0 parameter 0 to force a default of the whole drive
                    var response = CommsHelper.Send(address, protocol, new ECMPWriteRequest(0, 0, 10, 0));
                    // Here too the reset is sent only after the write succeeds, and the result is
                    // the reset's status.
                    if (response != null && response.Item1 == T_RESPONSE_STATUS.SUCCESS)
                    {
                        var responseReset = CommsHelper.Send(address, protocol, new ECMPResetRequest(ResetType.Simple));
                        return responseReset.Item1 == T_RESPONSE_STATUS.SUCCESS;
                    }
                }
            }

            return false;
        }

        public object read_par(Guid applicationGuid, int slot, int menu, int parameter)
        {
            if (CommsHelper.GetCommsInfo(applicationGuid, out Protocol protocol, out CommsAddress address))
            {
                ECMPReadRequest request;
                // With slot 0 and an option address of 5, the else branch is taken and the slot is
                // included as 0.
                if (slot == 0 && address.OptionAddressAsInteger == 0)
                {
                    request = new ECMPReadRequest(menu, parameter); //Slot 0 with no op board address is Menu reference only - slot is not added
                }
                else
                {
                    request = new ECMPReadRequest(slot, menu, parameter);
                }

                var response = CommsHelper.Send(address, protocol, request);
                if (response.Item1 == T_RESPONSE_STATUS.SUCCESS)
                {
                    if (response.Item2 is ECMPReadResponse readResponse)
                    {
                        // Only the first returned value is used. An empty list falls through to
                        // null.
                        if (readResponse.ParameterValues.Any())
                        {
                            ParameterValueAndStatus responseValue = readResponse.ParameterValues[0];
                            // The device data type picks which typed field is boxed and returned;
                            // the narrower integer kinds share the INT or UINT field. Any type not
                            // listed throws ArgumentOutOfRangeException instead of returning null.
                            switch (responseValue.Value.DataType)
                            {
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_BOOLEAN:
                                    return responseValue.Value.BOOLEANData;
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_INT:
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_INT16:
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_INT8:
                                    return responseValue.Value.INTData;
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_DWORD:
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_UINT16:
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_UINT8:
                                    return responseValue.Value.UINTData;
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_INT64:
                                    return responseValue.Value.INT64Data;
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_UINT64:
                                    return responseValue.Value.UINT64Data;
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_REAL32:
                                    return responseValue.Value.SINGLEData;
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_REAL64:
                                    return responseValue.Value.DOUBLEData;
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_STRING:
                                    return responseValue.Value.STRING_IDData;
                                case ParameterValue.T_PARAMETER_ACCESS_DATA.T_VECTOR32:
                                    return responseValue.Value.SINGLEData;
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                        }
                    }
                }
            }

            // Null covers a missing device, a non-success status, a response that is not a read
            // response, or no values.
            return null;
        }

        public bool write_par(Guid applicationGuid, int slot, int menu, int parameter, object value)
        {
            if (CommsHelper.GetCommsInfo(applicationGuid, out Protocol protocol, out CommsAddress address))
            {
                // CreateParameterValue accepts only bool, int, uint and long. Anything else, such
                // as a double or a string, gives null, and the method returns false without
                // sending.
                var writeValue = CreateParameterValue(value);
                if (writeValue != null)
                {
                    ECMPWriteRequest request = new ECMPWriteRequest(slot, menu, parameter, writeValue, 0);
                    var response = CommsHelper.Send(address, protocol, request);
                    if (response.Item1 == T_RESPONSE_STATUS.SUCCESS)
                    {
                        if (response.Item2 is ECMPWriteResponse commsResponse)
                        {
                            // True requires both a transport SUCCESS and an overall parameter
                            // access status of OK.
                            return commsResponse.OverallStatus == T_PARAMETER_ACCESS_STATUS.OK;
                        }
                    }
                }
            }

            return false;
        }

        public bool par_exists(Guid applicationGuid, int slot, int menu, int parameter)
        {
            if (CommsHelper.GetCommsInfo(applicationGuid, out Protocol protocol, out CommsAddress address))
            {
                // Unlike read_par, the slot, menu and parameter form is always built here, even
                // for slot 0.
                ECMPReadRequest request = new ECMPReadRequest(slot, menu, parameter);
                var response = CommsHelper.Send(address, protocol, request);
                if (response.Item1 == T_RESPONSE_STATUS.SUCCESS)
                {
                    if (response.Item2 is ECMPReadResponse readResponse)
                    {
                        if (readResponse.ParameterValues.Any())
                        {
                            ParameterValueAndStatus responseValue = readResponse.ParameterValues[0];
                            // The parameter counts as existing only when the first returned
                            // value's access status is OK. A failed read or an empty list gives
                            // false.
                            return responseValue.Status == T_PARAMETER_ACCESS_STATUS.OK;
                        }
                    }
                }
            }

            return false;
        }

        private static ParameterValue CreateParameterValue(object value)
        {
            // The type patterns match exact boxed types only, so a boxed short or byte matches
            // none of them and yields null.
            if (value is bool boolValue) return new ParameterValue(boolValue);
            else if (value is int intValue) return new ParameterValue(intValue);
            else if (value is uint uintValue) return new ParameterValue(uintValue);
            else if (value is long longValue) return new ParameterValue(longValue);
            return null;
        }
    }
}
