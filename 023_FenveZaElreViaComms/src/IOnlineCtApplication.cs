namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Represents the application start method of an online application.
    /// </summary>
    public interface IOnlineCtApplication
    {
        /// <exclude/>
        bool StartApplication(ApplicationStartOption option = ApplicationStartOption.Run);
    }
    /// <summary>
    /// Specifies application start optons
    /// </summary>
    public enum ApplicationStartOption
    {
        /// <summary>
		/// Ordinary application run
		/// </summary>
        Run = 0,
        /// <summary>
		/// Re-initialization or bootup project
		/// </summary>
        Reinit = 1,
        // The name 024's Reset and Start commands use for a memory program: initialise, then run.
        InitialiseAndStart = Reinit,
        // The names 024's DUP online application and services use: start as it is (the default), start warm (re-initialised).
        None = Run,
        Start = Run,
        WarmStart = Reinit,
    }
}
