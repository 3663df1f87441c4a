namespace FenveZa.MachineControlStudio.ProjectBuilder.Properties
{
    /// <summary>The part's strings, read from Resources.resx.</summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.MachineControlStudio.ProjectBuilder.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>The name of a new application object.</summary>
        internal static string ApplicationObjectDefaultName => ResourceManager.GetString("ApplicationObjectDefaultName");

        /// <summary>The name of a found drive whose description gives no instance name.</summary>
        internal static string Drive => ResourceManager.GetString("Drive");

        /// <summary>The declaration of a new POU; {0} is its name.</summary>
        internal static string PouDefaultInterfaceText => ResourceManager.GetString("PouDefaultInterfaceText");

        /// <summary>The question whether an existing project file is overwritten.</summary>
        internal static string ProjectAlreadyExists => ResourceManager.GetString("ProjectAlreadyExists");

        /// <summary>The name of a new task configuration.</summary>
        internal static string TaskConfigObjectDefaultName => ResourceManager.GetString("TaskConfigObjectDefaultName");
    }
}
