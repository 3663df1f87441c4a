/*
 * Lets scripts send a file to the device that owns an application, using CommsHelper to find the
 * device and send the request. Construction throws unless the executor implements
 * IScriptExecutor4.
 */
using System;
using System.Data;
using System.Threading;
using _3S.ElreVia.ScriptEngine;
using FenveZa.CommsServer;

namespace FenveZa.Communications.Python.Files
{
    public class FileManager : IScriptFileManager
    {
        private IScriptExecutor4 _executor;

        public FileManager(IScriptExecutor executor)
        {
            _executor = executor as IScriptExecutor4;
            if (_executor == null)
            {
                throw new NoNullAllowedException("IScriptExecutor4 is required for the python script engine");
            }
        }

        public bool download_uba_file(Guid applicationGuid, string path)
        {
            if (CommsHelper.GetCommsInfo(applicationGuid, out Protocol protocol, out CommsAddress address))
            {
                // The local path is written into the device folder "/sys/prog/user" with the Save
                // option. If no device is found or the status is not SUCCESS, the method returns
                // false.
                var request = new FileWriteDiskMessageRequest(path, "/sys/prog/user", FileWriteOptions.Save);
                var response = CommsHelper.Send(address, protocol, request);
                if (response.Item1 == T_RESPONSE_STATUS.SUCCESS)
                {
                    // After a successful write there is a one-second pause before true is
                    // returned.
                    Thread.Sleep(1000);
                    return true;
                }
            }

            return false;
        }
    }
}
