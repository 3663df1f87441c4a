using System;
using System.Linq;
using System.Text;
using System.Resources;
using System.Reflection;
using _3S.ElreVia.Core;
// using _3S.ElreVia.Core.LanguageModel.Utilities; (not in the host stand-in; nothing of it is used)

namespace PELTELOR.ElreVia.CodeTriCore
{
    // Holds resource messages for current compiler engine
    internal class UserErrorMessages
    {
        // Member variables
        /*******************/
        // Actual resource ( *.resx) file as resource manager
        private static ResourceManager ms_resman;
        // Holds resolve error code ( bigger than pou checker and pou code gen constants)
        private static int m_nResolveError;
        // Holds the POU and label of the resolve error
        private static string m_stPOU;
        private static string m_stLabel;

        static UserErrorMessages()
        {
            ms_resman = new ResourceManager("PELTELOR.Elrevia.CodeTriCore.CodeGenMessages", Assembly.GetExecutingAssembly());
        }
        // Methods
        /*******************/
        // Gets the resource manager
        internal static ResourceManager ResMan
        {
            get { return ms_resman; }
        }



        // Loads a string from resource and format it
        internal static string LoadString(string stErrorString, params object[] args)
        {
            return string.Format(ResMan.GetString(stErrorString), args);
        }


        // Loads a resolve string from resource bases on resolve error and stored POU.
        internal static string LoadResolveString()
        {
            // The labels are checked in order, so a label that contains both "IF" and "DO" gets
            // the IF message.
            if (IsConditionalResolveError())
            {
                // Each message is formatted with the POU name as argument 0 and the label as
                // argument 1.
                if (m_stLabel.Contains("ELS") || m_stLabel.Contains("IF")) return string.Format(ResMan.GetString("CondJumpInIfTooSmall"), m_stPOU, m_stLabel);
                if (m_stLabel.Contains("UNTIL") || m_stLabel.Contains("REPEAT")) return string.Format(ResMan.GetString("CondJumpInRepeatTooSmall"), m_stPOU, m_stLabel);
                if (m_stLabel.Contains("DO") || m_stLabel.Contains("WHILE")) return string.Format(ResMan.GetString("CondJumpInWhileTooSmall"), m_stPOU, m_stLabel);
                return string.Format(ResMan.GetString("CondJumpTooSmall"), m_stPOU, m_stLabel);
            }
            else if (IsUnconditionalResolveError())
            {
                return string.Format(ResMan.GetString("UncondJumpTooSmall"), m_stPOU, m_stLabel);
            }
            // Returns null when no resolve error is set, so callers must check for null before
            // using the text.
            return null;
        }

        // Indicates whether conditional resolve error occurred
        internal static bool IsConditionalResolveError()
        {
            // 15 marks a conditional resolve error and 24 an unconditional one; both are set only
            // by the Set methods below.
            return (m_nResolveError == 15);
        }

        // Indicates whether unconditional resolve error occurred
        internal static bool IsUnconditionalResolveError()
        {
            return (m_nResolveError == 24);
        }

        /// <summary>
        /// The state is static, so it is shared by every caller, and a second Set call replaces the
        /// first error.
        /// </summary>
        internal static void SetConditionalResolveError(string stPOU, string stLabel)
        {
            m_nResolveError = 15;
            m_stPOU = stPOU;
            m_stLabel = stLabel;
        }

        internal static void SetUnconditionalResolveError(string stPOU, string stLabel)
        {
            m_nResolveError = 24;
            m_stPOU = stPOU;
            m_stLabel = stLabel;
        }

        // Clear the resolve error
        internal static void ClearResolveError()
        {
            // Empty strings rather than null, so the Contains calls in LoadResolveString do not
            // throw if the code is set again without a label.
            m_nResolveError = 0;
            m_stPOU = "";
            m_stLabel = "";
        }
    }//class UserErrorMessages

}
