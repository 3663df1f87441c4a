/*
 * Scans every object in the project for device objects that have a communication address, then
 * logs a warning naming each group of devices that share the same address text. Warnings go
 * straight to the message service instead of through RaiseFailureException, and the whole scan
 * sits inside a catch-all block. As a result, Run never throws and the validation manager always
 * counts this rule as passed.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.OfflineCyclicData.Validation.Project
{
    [TypeGuid("{3119BDEA-09C3-44C1-B057-0DC722B0048E}")]
    internal class DuplicateActivePathRule : RuleProjectBase
    {
        public DuplicateActivePathRule()
        {
            this.FailSeverity = Severity.Warning;
        }

        public override void Run(int handle)
        {
            try
            {
                List<IDeviceObject> allDevices = new List<IDeviceObject>();
                foreach (Guid guid in _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetAllObjects(handle))
                {
                    var metaStub = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(handle, guid);
                    if (typeof (IDeviceObject).IsAssignableFrom(metaStub.ObjectType))
                    {
                        IDeviceObject device = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(metaStub.ProjectHandle, metaStub.ObjectGuid).Object as IDeviceObject;
                        // Devices whose address is null are left out, so the address comparison
                        // below never calls ToString on a null address.
                        if (device != null && device.CommunicationSettings.Address != null)
                        {
                            allDevices.Add(device);   
                        }  
                    }
                }

                List<IDeviceObject> deviceObjects = allDevices.ToList();

                // Every member of a duplicate group repeats the same comparison, so a group of
                // three devices logs the same warning three times.
                foreach (IDeviceObject device in allDevices)
                {
                    var duplicates = deviceObjects.Where(a => a.CommunicationSettings.Address.ToString() == device.CommunicationSettings.Address.ToString()).ToList();
                    if (duplicates.Count > 1)
                    {
                        // Joins the group's names with commas: names A and B first build "A,B,",
                        // and TrimEnd then removes the trailing comma to give "A,B".
                        string message = duplicates.Aggregate(string.Empty, (current, duplicate) => current + (duplicate.MetaObject.Name + ",")).TrimEnd(',');

                        Msg.LogWarning(Guid.Empty, "{0} have the communication address {1}. This will cause applications to be overwritten when performing a multiple download.", message, duplicates.First().CommunicationSettings.Address.ToString());
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        public override string Name
        {
            get { return "Duplicate Active Path Rule"; }
        }

        public override string Description
        {
            get { return "Checks that all devices in the project have a unique active path."; }
        }
    }
}
