namespace FenveZa.MachineControlStudio.DeviceSupport.IPC.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.MachineControlStudio.DeviceSupport.IPC.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>The name the standard gateway gets when it is added.</summary>
        internal static string ElreviaGatewayName => ResourceManager.GetString("ElreviaGatewayName");
    }
}
