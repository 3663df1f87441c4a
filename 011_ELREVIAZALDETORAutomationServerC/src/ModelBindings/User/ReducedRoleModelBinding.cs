namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.User
{
    /// <summary>
    /// A role named by its id and name only, as shares and role overrides carry it.
    /// </summary>
    public class ReducedRoleModelBinding
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
