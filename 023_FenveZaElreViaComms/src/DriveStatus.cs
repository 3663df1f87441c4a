namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Structure containing drive status details.
    /// </summary>
    public enum DriveStatus
    {
        /// <summary>
        /// The inhibit status of the drive.
        /// </summary>
        Inhibit = 0,

        /// <summary>
        /// The ready status of the drive.
        /// </summary>
        Ready,

        /// <summary>
        /// The stop status of the drive.
        /// </summary>
        Stop,

        /// <summary>
        /// The scan status of the drive.
        /// </summary>
        Scan,

        /// <summary>
        /// The run status of the drive.
        /// </summary>
        Run,

        /// <summary>
        /// The supply loss status of the drive.
        /// </summary>
        SupplyLoss,

        /// <summary>
        /// The deceleration status of the drive.
        /// </summary>
        Deceleration,

        /// <summary>
        /// The dc injection status of the drive.
        /// </summary>
        DcInjection,

        /// <summary>
        /// The position status of the drive.
        /// </summary>
        Position,

        /// <summary>
        /// The trip status of the drive.
        /// </summary>
        Trip,

        /// <summary>
        /// The active status of the drive.
        /// </summary>
        Active,

        /// <summary>
        /// The off status of the drive.
        /// </summary>
        Off,

        /// <summary>
        /// The hand status of the drive.
        /// </summary>
        Hand,

        /// <summary>
        /// The auto status of the drive.
        /// </summary>
        Auto,

        /// <summary>
        /// The heat status of the drive.
        /// </summary>
        Heat,

        /// <summary>
        /// The under voltage status of the drive.
        /// </summary>
        UnderVoltage
    }
}
