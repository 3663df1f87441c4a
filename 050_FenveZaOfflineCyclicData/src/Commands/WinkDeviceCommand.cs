/*
 * Provides a shared command that asks the host command manager to run its wink-selected-device
 * command. The parameter decides the target: a Guid is passed straight through, otherwise
 * SeekDevicesToWink maps a logical drive or linkable device to a guid. Each guid is sent as a
 * string, and nothing is sent when no ICommandManager12 is available.
 */
using System.Collections.Generic;
using System;
using _3S.ElreVia.Core;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.OfflineCyclicData.Controls.Links.ViewModel;
using FenveZa.OfflineCyclicData.Utils;

namespace FenveZa.OfflineCyclicData.Commands
{
    internal class WinkDeviceCommand : UserInterfaceDeleteGateCommand
    {
        static WinkDeviceCommand _cmd;

        public static WinkDeviceCommand Command
        {
            get
            {
                // Created on first access, then reused by every later call.
                return _cmd ?? (_cmd = new WinkDeviceCommand());
            }
        }
        private static ICommandManager12 CommandManager
        {
            get
            {
                // Looked up on each access; the as cast gives null when the engine's manager is
                // not an ICommandManager12, and OnExecute then does nothing.
                return SystemInstances.Engine.CommandManager as ICommandManager12;
            }
        }

        public WinkDeviceCommand() :
            base(OnExecute,
                    OnCanExecute)
        {
            Title = "Wink";
            Description = "Flash the drive keypad and ethernet staus indicators to easily identify which physical device this represents.";
            IconUri = IconUtilities.CreateResourceUriString("WinkIcon.ico");
        }

        private static void OnExecute(object parameter)
        {
            if(CommandManager != null)
            {
                if(parameter is Guid guid)
                {
                    // A Guid parameter skips the lookup below.
                    CommandManager.ExecuteCommand(CommandGuids.Elrevia.WinkSelectedDeviceCommand, guid.ToString());
                    return;
                }

                foreach(Guid deviceGuid in SeekDevicesToWink(parameter))
                {
                    CommandManager.ExecuteCommand(CommandGuids.Elrevia.WinkSelectedDeviceCommand, deviceGuid.ToString());
                }
            }
        }

        /// <summary>
        /// Returns at most one guid, or an empty list when the parameter fits neither case, so
        /// OnExecute sends nothing.
        /// </summary>
        private static IEnumerable<Guid> SeekDevicesToWink(object parameter)
        {
            List<Guid> results = new List<Guid>();

            LogicalDrive logicalDrive = parameter as LogicalDrive;
            // A LogicalDrive without a drive meta object fails this test but can still reach the
            // second branch if it is also a LinkableDeviceBase.
            if(logicalDrive?.Drive?.MetaObject != null)
            {
                // Always use the actual drive device guid
                results.Add(logicalDrive.Drive.MetaObject.ObjectGuid);
            }
            else if(parameter is LinkableDeviceBase linkableDevice) // which could also be a logicalDrive 
            {
                if(linkableDevice?.LinkableDevice?.MetaObject != null)
                {
                    // If there is a parent (uplevel) device, then use that as the guid to wink
                    results.Add(linkableDevice.LinkableDevice.MetaObject.ParentObjectGuid);
                }
            }

            return results;
        }

        private static bool OnCanExecute(object parameter)
        {
            // Enabled even for parameters that yield no device.
            return true;
        }

    }
}
