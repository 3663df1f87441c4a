/*
 * Carries a build message that ties text and a severity to an object in an open project,
 * optionally narrowed to a position and length inside it. The full constructor sets every value at
 * once, and afterwards the location values are read-only while Text and Severity stay settable.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;
using System;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen
{
    [TypeGuid("{D29A9367-BF5B-484E-A5FE-D00F11D369BC}")]
    public class BuildMessage : ICTMessage
    {
        public BuildMessage()
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor. Position, offset and length default to 0 when a
        /// caller only has an object to point at.
        /// </summary>
        public BuildMessage(string text,
                            Severity severity,
                            int projectHandle, 
                            Guid objectGuid, 
                            long position = 0, 
                            short positionOffset = 0, 
                            short length = 0
                            ) : this()
        {
            Text = text;
            Severity = severity;
            this.ProjectHandle = projectHandle;
            this.ObjectGuid = objectGuid;
            this.Position = position;
            this.PositionOffset = positionOffset;
            this.Length = length;
        }

        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
        public long Position { get; }
        public short PositionOffset { get; }
        public short Length { get; }

        #region IMessage member

        public string Text { get; set; }
        public Severity Severity { get; set; }

        #endregion
    }
}
