/*
 * Builds localized message texts from a resource table of code-generation messages. One resolve
 * error at a time is kept in static fields. A Set method records its kind together with the POU
 * and label names, LoadResolveString turns that record into a message, and ClearResolveError
 * resets it. Because the record is static, every caller shares it.
 */
using System;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core;
using System.Resources;
using System.Reflection;

namespace PELTELOR.ElreVia.CodeBlackfin
{
  class UserErrorMessages
  {
    private static ResourceManager ms_resman;

    /// <summary>
    /// Kind of the recorded resolve error, stored as the int value of ResolveError and compared
    /// back through casts.
    /// </summary>
    private static int m_nResolveError;
    private static string m_stPOU;
    private static string m_stLabel;

    static UserErrorMessages()
    {
      ms_resman = new ResourceManager("_3S.Elrevia.CodeBlackfin.CodeGenMessages", Assembly.GetExecutingAssembly());
    }

    internal static ResourceManager ResMan
    {
      get { return ms_resman; }
    }

    /// <summary>
    /// Looks up the format string by its key, then fills its placeholders with args in order.
    /// </summary>
    internal static string LoadString(string stErrorString, params object[] args)
    {
      return String.Format(ResMan.GetString(stErrorString), args);
    }

    internal static string LoadResolveString()
    {
      if (IsConditionalResolveError() == true)
      {
        // Keywords are tested in this order, so a label containing both ELS and DO gets the IF
        // message.
        if ((m_stLabel.Contains("ELS") == true) || (m_stLabel.Contains("IF") == true))
          return String.Format(ResMan.GetString("CondJumpInIfTooSmall"), m_stPOU, m_stLabel);
        else if ((m_stLabel.Contains("UNTIL") == true) || (m_stLabel.Contains("REPEAT") == true))
          return String.Format(ResMan.GetString("CondJumpInRepeatTooSmall"), m_stPOU, m_stLabel);
        else if ((m_stLabel.Contains("DO") == true) || (m_stLabel.Contains("WHILE") == true))
          return String.Format(ResMan.GetString("CondJumpInWhileTooSmall"), m_stPOU, m_stLabel);
        else
          return String.Format(ResMan.GetString("CondJumpTooSmall"), m_stPOU, m_stLabel);
      }
      else if (IsUnconditionalLongResolveError() == true)
        return String.Format(ResMan.GetString("UncondJumpLongTooSmall"), m_stPOU, m_stLabel);
      else if (IsUnconditionalShortResolveError() == true)
        return String.Format(ResMan.GetString("UncondJumpShortTooSmall"), m_stPOU, m_stLabel);

      // A None state also ends here, so after ClearResolveError callers get null rather than text.
      return null; // New enum entry is not handled !
    }

    internal static bool IsConditionalResolveError()
    {
      return m_nResolveError == (int) ResolveError.ConditionalError;
    }

    internal static bool IsUnconditionalLongResolveError()
    {
      return m_nResolveError == (int) ResolveError.UnconditionalLongError;
    }

    internal static bool IsUnconditionalShortResolveError()
    {
      return m_nResolveError == (int) ResolveError.UnconditionalShortError;
    }

    internal static void SetConditionalResolveError(string stPOU, string stLabel)
    {
      m_nResolveError = (int) ResolveError.ConditionalError;
      m_stPOU = stPOU;
      m_stLabel = stLabel;
    }

    internal static void SetUnconditionalResolveError(bool bLong, string stPOU, string stLabel)
    {
      // bLong chooses between the long and short unconditional kinds; the conditional kind is set
      // only by SetConditionalResolveError.
      m_nResolveError = bLong == true ? (int) ResolveError.UnconditionalLongError : (int) ResolveError.UnconditionalShortError;
      m_stPOU = stPOU;
      m_stLabel = stLabel;
    }

    internal static void ClearResolveError()
    {
      m_nResolveError = (int) ResolveError.None;
      // Empty strings keep both name fields non-null after clearing.
      m_stPOU = "";
      m_stLabel = "";
    }
  }
}
