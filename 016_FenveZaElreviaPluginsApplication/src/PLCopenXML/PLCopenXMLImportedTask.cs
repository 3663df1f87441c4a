using FenveZa.MachineControlStudio.Common.Helpers;
// using FenveZa.MachineControlStudio.Common.Tasks.Definitions; (not in the repository; nothing of it is used)
// using FenveZa.MachineControlStudio.GuidCommon.Definitions; (not in the repository; nothing of it is used)
using _3S.ElreVia.TaskConfig;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.Core;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PLCopenXML
{
    /// <summary>
    /// Holds the task settings read from the exchange file until the task object is created;
    /// Priority stays null until set.
    /// </summary>
    public class PLCopenXMLImportedTask : IPLCopenXMLImportedTask
    {
        public PLCopenXMLImportedTask(TaskType type)
        {
            Type = type;
            Priority = null;
        }

        public TaskType Type { get; }
        public string Name { get; set; }
        public Guid ID { get; set; }
        public string Interval { get; set; }
        public string IntervalUnit { get; set; }
        public string Priority { get; set; }
        public KindOfTask KindOf { get; set; }
    }

    public static class PLCopenXMLTaskObjectHelper
    {
        /// <summary>
        /// Writes a PLCopenXML of a Dup- or NGA-Task to the skeleton.
        /// </summary>
        /// <param name="exportedWriter"></param>
        /// <param name="type">TaskType</param>
        /// <param name="interval">interval</param>
        /// <param name="intUnit">endoding flag if interval has sms or us</param>
        /// <param name="kindOf">if task is free, interruptable or cyclic</param>
        /// <param name="pous">pous in the task</param>
        /// <param name="priority">enconded priority of the task</param>
        public static void AppendPLCopenXMLWriter(XmlWriter exportedWriter, TaskType type, string interval, string intUnit, KindOfTask kindOf, IPouObjectList pous, string priority = null)
        {
            // create correct name for the xml
            var customobjectElementName = type == TaskType.NGA ? "NGATaskObject" : (type == TaskType.DUP ? "DUPTaskObject" : null);
            // Only NGA and DUP tasks are written; other types leave the writer untouched.
            if (customobjectElementName == null)
                return;

            // Expects the caller to have an open custom object element; it is given the type
            // attribute and closed here, before the task element is written beside it.
            exportedWriter.WriteAttributeString("CustomObjectType", "Task");
            exportedWriter.WriteEndElement(); // close customobject

            // open custom NGATaskObject/DUPTaskObject
            exportedWriter.WriteStartElement(customobjectElementName);
            // write the operating element
            exportedWriter.WriteAttributeString("Interval", interval);
            exportedWriter.WriteAttributeString("IntervalUnit", intUnit);
            // The kind of task is written as its integer value and parsed back the same way on
            // import.
            exportedWriter.WriteAttributeString("KindOfTask", ((int)kindOf).ToString());
            // DUP tasks carry no priority, so the attribute is left out for them.
            if (type != TaskType.DUP)
                exportedWriter.WriteAttributeString("Priority", priority);

            // if Task is new and/or empty --> skip else write all calls into the xml
            if (pous.Count > 0)
            {
                exportedWriter.WriteStartElement("POUList");
                // Count holds every call slot, including empty ones that are not written, so it
                // can exceed the number of POU elements.
                exportedWriter.WriteAttributeString("Count", pous.Count.ToString());

                for (int i = 0; i < pous.Count; i++)
                {
                    var pou = pous[i];

                    // skip empty calls (POU is missing)
                    if (pou != null)
                    {
                        exportedWriter.WriteStartElement("POU");

                        // Index keeps the original position, so gaps left by empty calls stay
                        // visible.
                        exportedWriter.WriteAttributeString("Index", i.ToString());
                        exportedWriter.WriteAttributeString("Comment", pou.Comment);
                        exportedWriter.WriteValue(pou.Name);

                        exportedWriter.WriteEndElement();
                    }
                }
                exportedWriter.WriteEndElement();
            }

            // Closes the task element and reopens a CustomTaskObject element so the caller's later
            // end-element call still has an element to close.
            exportedWriter.WriteEndElement();
            exportedWriter.WriteStartElement("CustomTaskObject");
        }

        /// <summary>
        /// Adds task objects and referenced POU's during import processing.
        /// </summary>
        /// <param name="objectNode">Node parsed from the PlcOpenXML document</param>
        /// <param name="parentDevice">PLC</param>
        /// <param name="taskConfigObject">Task config for the PLC</param>
        /// <param name="type">Type of task to create in the task config</param>
        /// <returns>guid of the newly created task object</returns>
        public static Guid AddTaskFromImport(XmlNode objectNode, IDeviceObject parentDevice, Guid taskConfigObject, TaskType type)
        {
            var newInstanceId = Guid.Empty;
            var customobjectElementName = type == TaskType.NGA ? "NGATaskObject" : (type == TaskType.DUP ? "DUPTaskObject" : null); ;
            // Returns Guid.Empty for an unsupported type or missing input, telling the caller that
            // nothing was imported.
            if (customobjectElementName == null || objectNode == null || parentDevice == null)
                return newInstanceId;

            var tskObject = new PLCopenXMLImportedTask(type);
            tskObject.Name = objectNode.Attributes["Name"]?.Value;

            Guid origInstanceId;
            // Without a parsable ObjectId no task is created and Guid.Empty is returned.
            if (Guid.TryParse(objectNode.Attributes["ObjectId"]?.Value, out origInstanceId))
            {
                // find the custom object that contains our actual task info

                //List of TaskObject Ids no longer what they were in V4, task ID 
                tskObject.ID = GetTaskIdUnique(origInstanceId, type);
            

                XmlElement customObject = null;
                foreach (var node in objectNode.ChildNodes)
                {
                    if (node is XmlElement childElement &&
                        childElement.Name == customobjectElementName)
                    {
                        customObject = childElement;
                        break;
                    }
                }

                if (customObject != null)
                {
                    tskObject.Interval = customObject.Attributes["Interval"]?.Value;
                    var beckAttrib = customObject.Attributes["IntervalUnit"]?.Value;
                    // Blank units are stored as null rather than as whitespace.
                    tskObject.IntervalUnit = !string.IsNullOrWhiteSpace(beckAttrib) ? beckAttrib : null;

                    int kindOf;
                    // A missing or non-numeric KindOfTask skips creation of the task.
                    if (int.TryParse(customObject.Attributes["KindOfTask"]?.Value, out kindOf))
                    {
                        tskObject.KindOf = (KindOfTask)kindOf;
                        if (type != TaskType.DUP)
                            tskObject.Priority = customObject.Attributes["Priority"]?.Value;

                        // Any failure while creating the task or adding its calls is swallowed,
                        // and the method then returns Guid.Empty.
                        try
                        {
                            var tasks = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().SupportedTasks(parentDevice);
                            var createdTaskId = CreateTaskFromImport(taskConfigObject, tasks, parentDevice.MetaObject.ObjectGuid, tskObject);
                            if (createdTaskId != Guid.Empty)
                            {
                                AddPOUCallsToTask(customObject, createdTaskId);
                                // The id under which the task was added is returned, which may be
                                // a fresh id.
                                newInstanceId = createdTaskId;
                            }
                        }
                        catch (Exception) { }
                    }
                }

            }

            return newInstanceId;
        }

        private static Guid CreateTaskFromImport(Guid taskConfigObjId, ReadOnlyCollection<ICTTaskDefinition> supportedTasks, Guid deviceId, IPLCopenXMLImportedTask importedTask)
        {
            // The task is matched to a supported definition by its default name; if no name
            // matches, no task is created.
            var supportedTask = supportedTasks.FirstOrDefault(t => t.DefaultName == importedTask.Name);
            if (supportedTask != null)
            {
                var taskObjectFactory = default(IObjectFactory);
                switch (importedTask.Type)
                {
                    case TaskType.DUP:
                        taskObjectFactory = ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.Mcs.DupTaskObjectFactory);
                        break;
                    case TaskType.NGA:
                        taskObjectFactory = ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.Mcs.NgaTaskObjectFactory);
                        break;
                }

                if (taskObjectFactory != null)
                {
                    // 1. create task by type
                    var task = (ICTTaskObject)taskObjectFactory.Create();
                    task.CTTaskDefinition = supportedTask;

                    // 2. use default settings if fields are missing!
                    task.Interval = (importedTask.Interval == null) ? supportedTask.IntervalDefinition.Default : importedTask.Interval.ToString();
                    task.IntervalUnit = importedTask.IntervalUnit;
                    // A blank priority leaves the priority the factory set.
                    if (!string.IsNullOrWhiteSpace(importedTask.Priority))
                        task.Priority = importedTask.Priority;
                    task.KindOf = importedTask.KindOf;

                    // 3. configure the watchdog if free running
                    if (importedTask.Type != TaskType.DUP && task.Watchdog != null)
                    {
                        // Free-running tasks get an enabled watchdog with the task's own interval
                        // and unit and a sensitivity of 1.
                        if (task.KindOf == KindOfTask.Free)
                        {
                            //set default values (same security stragegy as used in the frontend)
                            task.Watchdog.Enabled = true;
                            task.Watchdog.Time = task.Interval;
                            task.Watchdog.TimeUnit = task.IntervalUnit;
                            task.Watchdog.Sensitivity = "1";
                        }
                    }

                    // 5. append the task to the core system and return its guid
                    return ObjectMgr.AddObject(APEnvironment.PrimaryProjectHandle, taskConfigObjId, importedTask.ID, task, importedTask.Name, -1);
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        ///  add the task calls to the task
        /// </summary>
        /// <param name="taskObjectElement">custom Task object containing POU calls</param>
        /// <param name="taskObj">guid of the created task</param>
        private static void AddPOUCallsToTask(XmlElement taskObjectElement, Guid taskObj)
        {
            var pouCallElements = new List<XmlElement>();

            // get POU list as list
            foreach (var element in taskObjectElement.ChildNodes)
            {
                if (element is XmlNode pouList &&
                    pouList.Name == "POUList")
                {
                    // collect list of element representing Pou call in a task
                    foreach (var node in pouList.ChildNodes)
                    {
                        if (node is XmlElement childElement)
                        {
                            pouCallElements.Add(childElement);
                        }
                    }
                    // Only the first POUList is read.
                    break;
                }
            }

            // add pou calls in sequence to the task, if any
            if (pouCallElements.Count >= 1)
            {
                var taskObject = default(ICTTaskObject);
                try
                {
                    taskObject = ObjectMgr.GetObjectToModify(APEnvironment.PrimaryProjectHandle, taskObj).Object as ICTTaskObject;
                    foreach (var element in pouCallElements)
                    {
                        // The POU name is the element text; elements with a blank name are
                        // skipped.
                        var pou_name = element.InnerText;
                        var pou_comment = element.GetAttribute("Comment");

                        if (!string.IsNullOrWhiteSpace(pou_name))
                        {
                            // A null result from CreatePOU skips the call, and later calls keep
                            // their order.
                            var POUobj = taskObject.CreatePOU(pou_name);
                            if (POUobj != null)
                            {
                                if (!string.IsNullOrWhiteSpace(pou_comment))
                                {
                                    POUobj.Comment = pou_comment;
                                }
                                taskObject.POUs.Add(POUobj);
                            }
                        }
                    }
                }
                finally
                {
                    // The object is stored even when an exception is thrown partway, so calls
                    // added before the failure are kept.
                    if (taskObject != null && taskObject.MetaObject.IsToModify == true)
                    {
                        APEnvironment.ObjectMgr.SetObject(taskObject.MetaObject, true, null);
                    }
                }
            }
        }

        /// <summary>
        /// The 3S maintains unique Ids for Task objects, which are no longer what they were in V4, so need to pick one just a delete then create one
        /// </summary>
        /// <param name="origTaskId"></param>
        /// <returns></returns>
        static Guid GetTaskIdUnique(Guid origTaskId, TaskType taskType)
        {      

                // A fresh guid is used only when a task of the same type already holds the
                // original id; otherwise the original id is kept.
                if (taskType == TaskType.DUP)
                {
                    var list = ProjectHelper.FindAllObjectIds<IDupTaskObject>();
                    if (list.Any(o => o == origTaskId)) return Guid.NewGuid();
                }
                else if (taskType == TaskType.NGA)
                {
                    var list = ProjectHelper.FindAllObjectIds<INgaTaskObject>();
                    if (list.Any(o => o == origTaskId)) return Guid.NewGuid();
                 }
            return origTaskId;
        }
    }

}
