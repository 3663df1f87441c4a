/*
 * Wraps the host's code generation command for the active application. It reads at most one
 * "--applicationGuid=" argument or falls back to the active application, then loads that
 * application and its device; drive user program devices go to
 * DupExeCodeGenerator.CreateBootApplication, while every other device runs the original command.
 */
using FenveZa.MachineControlStudio.Common;
using System;

using _3S.ElreVia.ApplicationObject;
// using _3S.ElreVia.Commands; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;
using Guids = FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    [TypeGuid("{B3704E3B-59E5-442E-A10B-CC3CB5939238}")]
    public class GenerateCodeForActiveApplicationCommand : CustomizedStandardCommandBase
    {
        public override Guid OriginalCommandGuid => Guids.CommandGuids.Elrevia.GenerateCodeForActiveApplicationCommand;

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // More than one argument is rejected, and the exception is given the actual count and
            // 0.
            if (arguments.Length > 1)
            {
                throw new BatchTooManyArgumentsException(GetBatchCommand(originalCommand), arguments.Length, 0);
            }

            // arguments[0] is reserved for the application GUID if NULL then assume the Primary project
            Guid appGuid;
            if (arguments.Length == 1)        // application guid is specified
            {
                // A single argument must carry the "--applicationGuid=" prefix; otherwise a
                // wrong-argument-type error for position 0 is thrown.
                if (!arguments[0].StartsWith("--applicationGuid="))
                {
                    throw new BatchWrongArgumentTypeException(GetBatchCommand(originalCommand), 0, 
                        "--applicationGuid=GUID");
                }
                // 18 is the length of "--applicationGuid=", so only the GUID text after the prefix
                // is parsed; Guid.Parse throws FormatException on malformed text instead of
                // returning.
                appGuid = Guid.Parse(arguments[0].Substring(18));
            }
            else        // no arguments where provided so assume the active project
            {
                appGuid = BuildHelper.ActiveApplicationGuid;
            }
            
            // An empty GUID, no primary project, no application object or no device ends the
            // command silently.
            if (appGuid == Guid.Empty)
            {
                return;
            }

            var project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return;
            }

            var appObject = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, appGuid).Object as IApplicationObject;
            if (appObject == null)
            {
                return;
            }

            // get device
            var deviceGuid = ((IOnlineApplicationObject)appObject).DeviceGuid;
            var devObject = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, deviceGuid).Object as IDeviceObject;
            if (devObject == null)
            {
                return;
            }

            if (CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(devObject) == CTProgramImageType.DriveUserProgram)
            {
                // This overload is given no output path.
                DupExeCodeGenerator.Singleton.CreateBootApplication(devObject,appObject);
            }
            else
            {
                try
                {
                    // A NullReferenceException from the original command is caught and ignored,
                    // while other exceptions propagate to the caller.
                    originalCommand.ExecuteBatch(arguments);
                }
                catch (NullReferenceException)
                {
                    // elrevia may throw this exception, but I don't know why.
                }
            }
        }
   
   }
}
