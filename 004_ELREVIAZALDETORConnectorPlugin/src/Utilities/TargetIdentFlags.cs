/*
 * Combinable uint bit flags for encrypted communication; the value 3 sets both bits.
 */
using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
   [Flags]
   public enum TargetIdentFlags : uint
   {
      None = 0,
      EncryptedCommSupported = 1,
      EncryptedCommRequired = 2,
   }
}
