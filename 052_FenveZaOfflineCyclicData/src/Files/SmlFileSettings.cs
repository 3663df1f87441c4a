namespace FenveZa.OfflineCyclicData.Files
{
   /// <inheritdoc />
   /// <summary>
   /// Status file settings
   /// </summary>
   internal class SmlFileSettings : ISmlFileSettings
   {
      /// <inheritdoc />
      /// <summary>
      /// Gets the file path on the target
      /// </summary>
      public string TargetFilePath { get; private set; }

      /// <inheritdoc />
      /// <summary>
      /// Gets the expected poll rate time
      /// </summary>
      public int PollRateMs { get; private set; }

      /// <inheritdoc />
      /// <summary>
      /// Gets the expected timeout
      /// </summary>
      public int TimeoutMs { get; private set; }

      /// <inheritdoc />
      /// <summary>
      /// Initializes a new instance of the <see cref="SmlFileSettings"/> class.
      /// </summary>
      /// <param name="filePath">File path to the target</param>
      /// <param name="pollRateMs">Poll rate in ms</param>
      /// <param name="timeoutMs">Expected timeout in ms</param>
      public SmlFileSettings(string filePath, int pollRateMs, int timeoutMs)
      {
         // Values are stored as given; no path or range checks are made here.
         TargetFilePath = filePath;
         PollRateMs = pollRateMs;
         TimeoutMs = timeoutMs;
      }

      /// <summary>
      /// Gets the default file settings
      /// </summary>
      internal static ISmlFileSettings DefaultStatusFileSettings => new SmlFileSettings("/ecmp/cyclic/status.sml", 1000, 10000);
      
      /// <summary>
      /// A poll rate of 0 is used for the configuration file, while the status file polls every
      /// 1000 ms.
      /// </summary>
      internal static ISmlFileSettings DefaultSmlConfigFileSettings => new SmlFileSettings("/ecmp/cyclic/config.sml", 0, 5000);
   }
}
