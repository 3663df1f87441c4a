#pragma warning disable 1591

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen {
    
    
    public class ParameterIds {
        
        public const long UserUnitsName = 450000000;
        
        public const long RolloverLimit = 450000001;
        
        public const long DecimalPlaces = 450000002;
        
        public const long SRampEnable = 450000003;
        
        public const long LoadTurns = 450000004;
        
        public const long UserUnits = 450000005;
        
        public const long DualLoopUserUnits = 450000006;
        
        public const long DualLoopEncoderTurns = 450000007;
        
        public const long GearOutputTurns = 450000008;
        
        public const long GearInputTurns = 450000009;
        
        public const long MotorPositionBits = 450000010;
        
        public const long DualLoopPositionBits = 450000011;
        
        public const long DualLoopEncoder = 450000012;
        
        public const long EnableNegativeSoftwareLimit = 450000013;
        
        public const long ResetMode = 450000014;
        
        public const long InputInvert = 450000015;
        
        public const long EnablePositionLagMonitoring = 450000016;
        
        public const long MaxVelocitySystem = 450000017;

        [System.Obsolete]
        public const long MaxAccelerationSystem = 450000018;

        [System.Obsolete]
        public const long MaxDecelerationSystem = 450000019;

        [System.Obsolete]
        public const long MaxJerkSystem = 450000020;
        
        public const long MaxVelocityAppl = 450000021;
        
        public const long MaxAccelerationAppl = 450000022;
        
        public const long MaxDecelerationAppl = 450000023;
        
        public const long MaxJerkAppl = 450000024;
        
        public const long StopDeceleration = 450000025;
        
        public const long PositiveSoftwareLimitPosition = 450000026;
        
        public const long NegativeSoftwareLimitPosition = 450000027;
        
        public const long MaxPositionLag = 450000028;
        
        public const long HardwareLimitStopMode = 450000029;
        
        public const long SoftwareLimitStopMode = 450000030;
        
        public const long EnablePositiveSoftwareLimit = 450000031;
        
        public const long PositionControlLoopKpGain = 450000032;
        
        public const long SpeedFeedForwardsGain = 450000033;
        
        public const long HomingAcceleration = 450000034;
        
        public const long HomingDeceleration = 450000035;
        
        public const long InertiaCompensationMode = 450000036;
        
        public const long OutputInvert = 450000037;
        
        public const long AutoCalculateDecimalPlaces = 450000038;
        
        public const long MotorFeedbackLinear = 450000039;

        [System.Obsolete]
        public const long MotorEncoderPolePitch = 450000040;
        
        public const long ErrorStopMode = 450000041;
        
        public const long EnableRollover = 450000042;
        
        public const long LinkedAxis = 450000043;

        [System.Obsolete]
        public const long MotorEncoder = 450000044;
        
        public const long PositionControlLoopSpeedClamp = 450000045;

        [System.Obsolete]
        public const long DualLoopEncoderPolePitch = 450000046;
        
        public const long DualLoopFeedbackLinear = 450000047;
        
        public const long StopJerk = 450000048;
        
        public const long HomingJerk = 450000049;
        
        public const long DualLoopHidden = 450000050;
        
        public const long GearingHidden = 450000051;
        
        public const long PersistOffsetEnabled = 450000052;
        
        public const long PersistOffsetParameter = 450000053;
        
        public const long OffsetPosition = 450010001;
        
        public const long EncoderTurns = 450010002;

        [System.Obsolete]
        public const long EncoderPolePitch = 450010003;
        
        public const long Encoder = 450010004;
        
        public const long EncoderPositionBits = 450010005;
        
        public const long Invert = 450010006;
        
        public const long FeedbackLinear = 450010007;
        
        public const long Drive = 450030001;
        
        public const long dwIPAddress = 450030002;
        
        public const long dwMinFirmwareVersion = 450030003;
        
        public const long ECMPTimeout = 450030004;
        
        public const long ControllerId = 450040000;
        
        public const long RuntimeEventTask = 450040001;
        
        public const long GeneralControlPeriodMs = 450040002;
        
        public const long SyncControlNetworkDelayUs = 450040003;
        
        public const long MaxID = 450040004;
        
        public const long PrefferedId = 450040005;
    }
}
#pragma warning restore 1591
