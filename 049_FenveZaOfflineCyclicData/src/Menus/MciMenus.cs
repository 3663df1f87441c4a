namespace FenveZa.OfflineCyclicData.Menus
{
    /// <summary>
    /// Defines capabilities of the MCi Drives
    /// </summary>
    public class MciMenus
    {
        /// <summary>
        /// Maximum PlcRegister Menu
        /// </summary>
	    public const int MaxPlcRegisterMenu = 79;

        /// <summary>
        /// Upper count of parameters in one PLC register menu.
        /// </summary>
        public const int PlcRegisterMaxParameters = 100;

        /// <summary>
        /// Publish Menu
        /// </summary>
	    public const int PublishMenuNumber = 72;

        /// <summary>
        /// Subscribe Menu
        /// </summary>
	    public const int SubscribeMenuNumber = 73;

        /// <summary>
        /// PLC register parameters below this number are kept for sync links.
        /// </summary>
        public const int FirstNonSyncPlcParam = 20;
    }
}
