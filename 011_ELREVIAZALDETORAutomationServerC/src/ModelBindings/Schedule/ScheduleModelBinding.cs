/*
 * Schedule bindings share a simple base that holds start options, rollback mode and state. The
 * next layer adds a name, a description, an optional application id and the PLC list.
 * ScheduleModelBinding adds the stored id, change data and simplified references to the project,
 * application and commit, while ScheduleModelBindingPost has the same shape without Id.
 * MultiEditScheduleModelBinding uses only the simple base plus a list of schedule ids, so a single
 * set of start options, rollback mode and state can be applied to several schedules.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Enums;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;
using System.Collections.Generic;
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Schedule
{
    public abstract class AbstractScheduleModelBindingSimple
    {
        protected AbstractScheduleModelBindingSimple(ScheduleStartOptions startOptions)
        {
            StartOptions = startOptions;
        }

        [Required]
        public ScheduleStartOptions StartOptions { get; set; }
        public RollbackMode RollbackMode { get; set; }
        public ScheduleState State { get; set; }
    }

    public abstract class AbstractScheduleModelBinding : AbstractScheduleModelBindingSimple
    {
        protected AbstractScheduleModelBinding(
            string name,
            ScheduleStartOptions startOptions,
            IList<InstalledPLCModelBinding> plcs)
            : base(startOptions)
        {
            Name = name;
            StartOptions = startOptions;
            Plcs = plcs;
        }

        [Required]
        public string Name { get; set; }
        public string Description { get; set; }
        public long? ApplicationId { get; set; }
        public IList<InstalledPLCModelBinding> Plcs { get; set; }

        /// <summary>
        /// Stored separately and not computed from Plcs, so it can differ from Plcs.Count.
        /// </summary>
        public long TotalPlcCount { get; set; }
    }

    public class ScheduleModelBinding : AbstractScheduleModelBinding
    {
        /// <summary>
        /// Json.NET builds instances through this constructor, matching JSON keys to parameter
        /// names, and then sets the remaining properties.
        /// </summary>
        [JsonConstructor]
        public ScheduleModelBinding(long id,
                                string name,
                                ScheduleStartOptions startOptions,
                                IList<InstalledPLCModelBinding> plcs)
            : base(name, startOptions, plcs)
        {
            Id = id;
        }

        public long Id { get; set; }

        public string ChangeUserName { get; set; }

        public DateTime ChangeDate { get; set; }

        /// <summary>
        /// Null when no end time is set.
        /// </summary>
        public DateTime? ExecutionEnd { get; set; }

        //Simplified references
        public long? ProjectId { get; set; }

        public ProjectModelBinding Project { get; set; }
        public Source.Application Application { get; set; }
        public Guid? ApplicationGuid { get; set; }
        public SimpleCommit Commit { get; set; }
    }

    public class ScheduleModelBindingPost : AbstractScheduleModelBinding
    {
        public ScheduleModelBindingPost(
            string name,
            ScheduleStartOptions startOptions,
            IList<InstalledPLCModelBinding> plcs)
            : base(name, startOptions, plcs)
        {
        }
    }

    /// <summary>
    /// This class bundles all arguments which are used to update more than one schedule at once.
    /// </summary>
    public class MultiEditScheduleModelBinding : AbstractScheduleModelBindingSimple
    {
        /// <summary>
        /// RollbackMode and State are assigned here because the base constructor sets only
        /// StartOptions.
        /// </summary>
        public MultiEditScheduleModelBinding(
            ScheduleStartOptions startOptions,
            RollbackMode rollbackMode,
            ScheduleState state,
            IList<long> scheduleIds)
            : base(startOptions)
        {
            RollbackMode = rollbackMode;
            State = state;
            ScheduleIds = scheduleIds;
        }

        public IList<long> ScheduleIds { get; set; }
    }
}
