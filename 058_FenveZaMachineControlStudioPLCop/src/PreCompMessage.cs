namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor
{
    using System;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Messages;
    using FenveZa.MachineControlStudio.Common.ElreviaTypes;

    /// <summary>
    ///   Pre Compile Message
    /// </summary>
    [TypeGuid("{A1A76356-0C56-4E76-9746-7A1328F3D516}")]
    public class PreCompMessage : ICTMessage
    {
        /// <summary>
        /// Gets the project handle.
        /// </summary>
        /// <value>
        /// The project handle.
        /// </value>
        public int ProjectHandle { get; }

        /// <summary>
        /// Gets the object unique identifier.
        /// </summary>
        /// <value>
        /// The object unique identifier.
        /// </value>
        public Guid ObjectGuid { get; }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public long Position { get; }

        /// <summary>
        /// Gets the position offset.
        /// </summary>
        /// <value>
        /// The position offset.
        /// </value>
        public short PositionOffset { get; }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public short Length { get; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the severity.
        /// </summary>
        /// <value>
        /// The severity.
        /// </value>
        public Severity Severity { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreCompMessage"/> class.
        /// </summary>
        public PreCompMessage()
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreCompMessage"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="severity">The severity.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object unique identifier.</param>
        /// <param name="position">The position.</param>
        /// <param name="positionOffset">The position offset.</param>
        /// <param name="length">The length.</param>
        public PreCompMessage(string text, Severity severity, int projectHandle, Guid objectGuid, long position, short positionOffset, short length)
           : this()
        {
            // Text and Severity keep public setters, but the location fields can only be set here,
            // so a message built with the parameterless constructor keeps them at zero or
            // Guid.Empty.
            this.Text = text;
            this.Severity = severity;
            this.ProjectHandle = projectHandle;
            this.ObjectGuid = objectGuid;
            // Position, offset and length are passed through unchecked; a negative or out-of-range
            // value is stored as given.
            this.Position = position;
            this.PositionOffset = positionOffset;
            this.Length = length;
        }
    }
}
