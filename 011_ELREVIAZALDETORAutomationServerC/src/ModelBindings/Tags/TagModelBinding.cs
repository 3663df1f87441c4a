namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tags
{
    /// <summary>
    /// Serves as an intermediate transferable object describing a tag of a <see cref="InstalledPLC"/>.
    /// </summary>
    public class TagModelBinding
    {
        /// <summary>
        /// Gets or sets the name of the tag.
        /// </summary>
        /// <value>Name</value>
        public string Name { get; set; }
    }
}
