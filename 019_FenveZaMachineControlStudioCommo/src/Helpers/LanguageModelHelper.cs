/*
 * Splits a watch expression of the form device, optional application, then a dot, and resolves the
 * application's Guid through the IMonitoringUtilities instance. It also builds device and
 * application prefixes for the primary project's active application, and turns an IVarRef into an
 * online watch after checking its flags. The Safe variants call the throwing versions and turn any
 * exception into null. IsValidExpression repeats the same prefix scan, then optionally skips a
 * signature name, hands the rest to the language-model parser and needs it to reach the end of
 * input.
 */
using System;
using _3S.ElreVia.ComponentModel;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Guids;


namespace FenveZa.MachineControlStudio.Common.Helpers
{
  public static partial class LanguageModelHelper
  {

    /// <summary>
    /// Scans a leading identifier, then an optional ".identifier" taken as the application name,
    /// and only when another dot follows does it look up the Guid. For example, "PLC.App.counter"
    /// gives identifier "PLC", applicationName "App" and the Guid for ("PLC", "App"). Outputs are
    /// reset first, so a caller sees null or Guid.Empty for whatever was not found.
    /// </summary>
    private static void GetApplicationNameAndIdFromExpression(string expression, out string identifier, out string applicationName,
                                                              out Guid applicationId)
    {
      identifier = null;
      applicationName = null;
      applicationId = Guid.Empty;

      if (string.IsNullOrEmpty(expression))
      {
        return;
      }

      IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(expression, false, false, false, false);
      scanner.AllowMultipleUnderlines = true;
      IToken token;
      IToken token1;
      if (scanner.GetNext(out token) != TokenType.Identifier)
      {
        return;
      }
      identifier = scanner.GetIdentifier(token);
      if (scanner.GetNext(out token1) == TokenType.Operator && scanner.GetOperator(token1) == Operator.Dot &&
          scanner.GetNext(out token) == TokenType.Identifier)
      {
        applicationName = scanner.GetIdentifier(token);
      }
      else
      {
        // Rewinds to the token after the identifier, so the dot check below sees it again rather
        // than the token read after it.
        scanner.SetPosition(token1);
      }
      //Now look for the '.' after the identifiers
      if (scanner.GetNext(out token) == TokenType.Operator && scanner.GetOperator(token) == Operator.Dot)
      {
        //OK, we got all our bits so far so lets get the Id
        applicationId = CoreHelper.CreateInstanceSafe<IMonitoringUtilities>(ObjectGuids.Elrevia.MonitoringUtilities).GetApplicationGuid(identifier, applicationName);
      }
    }

    public static Guid GetApplicationIdFromExpression(string expression)
    {
      string applicationName;
      Guid applicationId;
      string identifier;
      GetApplicationNameAndIdFromExpression(expression, out identifier, out applicationName, out applicationId);
      return applicationId;
    }

    public static string GetApplicationFullNameFromExpression(string expression)
    {
      string applicationName;
      Guid applicationId;
      string identifier;
      GetApplicationNameAndIdFromExpression(expression, out identifier, out applicationName, out applicationId);

      // Both parts are needed and no trailing dot is checked, so "PLC.App" gives "PLC.App" while
      // "PLC" alone gives null.
      if (applicationName != null && identifier != null)
      {
        return string.Format("{0}.{1}", identifier, applicationName);
      }
      return null;
    }

    public static string GetApplicationNameFromExpression(string expression)
    {
      string applicationName;
      Guid applicationId;
      string identifier;
      GetApplicationNameAndIdFromExpression(expression, out identifier, out applicationName, out applicationId);
      return applicationName;
    }

    /// <summary>
    /// Prefixes the expression with the name of the device above the active application and the
    /// application's name. If no device object is found above it, the expression is returned
    /// unchanged.
    /// </summary>
    public static string GetExpressionWithActiveApplicationPrefix(string expression)
    {
      Guid appGuid = SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
      string appName = SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, appGuid).Name;
      IDeviceObject device = ProjectHelper.FindObjectAbove<IDeviceObject>(appGuid);
      if (device == null)
      {
        return expression;
      }
      return string.Format("{0}.{1}.{2}", device.MetaObject.Name, appName, expression);
    }

    /// <summary>
    /// Throws InvalidVarRefException for a null or invalid reference. When the Monitor flag is set,
    /// it needs either the Online flag with a usable type or address info, or the Save flag.
    /// Otherwise the check is skipped and a watch is created.
    /// </summary>
    public static IOnlineVarRef GetOnlineVarRef(IVarRef varRef)
    {
      if (varRef == null || varRef.GetFlag(VarRefFlag.Invalid))
      {
        throw new InvalidVarRefException(string.Format(Properties.Resources.Monitoring_InvalidExpression, varRef?.WatchExpression));
      }

      // if monitoring is disabled, variable will not be watched on some devices (e.g. Cx and CX5xx)
      // unless we enable IPropertyAddressInfoExtended (function blocks or struct don't have strings in address
      // as the rest of variables, so we cannot add string[...] to address and let the target watch it,
      // but we can watch segment by segment) Also unless a system variable is being watched, strings do not have
      // IPropertyAddressInfoExtended, so we'll check for type rather than just description != null

      if (varRef.GetFlag(VarRefFlag.Monitor))
      {
        if (varRef.GetFlag(VarRefFlag.Online))
        {
          // An online reference passes only if its address info is extended, or if its type is
          // known and is not a string.
          if (!(varRef.AddressInfo is IPropertyAddressInfoExtended)
              && (varRef.WatchExpression.Type == null || varRef.WatchExpression.Type.Class == TypeClass.String))
          {
            throw new InvalidVarRefException(Properties.Resources.MonitoringImpossible);
          }
        }
        else if (!varRef.GetFlag(VarRefFlag.Save))
        {
          throw new InvalidVarRefException(Properties.Resources.MonitoringDisabled);
        }
      }

      return SystemInstances.OnlineMgr.CreateWatch(varRef);
    }

    /// <summary>
    /// Any exception from the checks or from CreateWatch becomes null, so callers cannot tell the
    /// causes apart.
    /// </summary>
    public static IOnlineVarRef GetOnlineVarRefSafe(IVarRef varRef)
    {
      try
      {
        return LanguageModelHelper.GetOnlineVarRef(varRef);
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Any exception thrown by GetVarRef becomes null.
    /// </summary>
    public static IVarRef GetVarRefSafe(string expression, Guid applicationId)
    {
      try
      {
        return GetVarRef(expression, applicationId);
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// An expression is valid only if it starts with a device identifier and optional
    /// ".application" followed by a dot. The application must have a compile context, and the
    /// parser must consume everything that follows.
    /// </summary>
    public static bool IsValidExpression(string expression)
    {
      if (expression == null)
      {
        return false;
      }

      IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(expression, false, false, false, false);
      scanner.AllowMultipleUnderlines = true;
      IToken token;
      if (scanner.GetNext(out token) != TokenType.Identifier)
      {
        return false;
      }
      string device = scanner.GetIdentifier(token);
      // Starts as empty rather than null when no application part follows, and is passed that way
      // to GetApplicationGuid.
      string application = string.Empty;

      IToken token1;
      if (scanner.GetNext(out token1) == TokenType.Operator && scanner.GetOperator(token1) == Operator.Dot &&
          scanner.GetNext(out token) == TokenType.Identifier)
      {
        application = scanner.GetIdentifier(token);
      }
      else
      {
        scanner.SetPosition(token1);
      }

      if (scanner.GetNext(out token) != TokenType.Operator || scanner.GetOperator(token) != Operator.Dot)
      {
        return false;
      }

      IMonitoringUtilities util = CoreHelper.CreateInstanceSafe<IMonitoringUtilities>(ObjectGuids.Elrevia.MonitoringUtilities);
      // The context of the application resolved from the prefix is used below to check signature
      // names.
      ICompileContext context = util.GetReferenceContext(util.GetApplicationGuid(device, application));
      if (context == null)
      {
        return false;
      }
      IToken token2;
      // An identifier followed by a dot may name a signature, so it is skipped before parsing.
      // Anything else is rewound so that the parser sees it.
      if (scanner.GetNext(out token1) == TokenType.Identifier &&
          scanner.GetNext(out token) == TokenType.Operator &&
          scanner.GetOperator(token) == Operator.Dot)
      {
        string keyword = scanner.GetIdentifier(token1);
        ISignature signature = context.GetSignature(keyword);
        if (signature == null)
        {
          scanner.SetPosition(token1);
        }
        else
        {
          // Rejects the expression when the keyword names a function signature with no
          // FPDataLocation and the expression text ends with that keyword.
          if (signature.Name.ToUpperInvariant() == keyword.ToUpperInvariant() && signature.FPDataLocation == null &&
              signature.POUType == Operator.Function && expression.EndsWith(keyword))
          {
            return false;
          }
          if (scanner.GetNext(out token2) == TokenType.Identifier &&
              scanner.GetNext(out token) == TokenType.Operator &&
              scanner.GetOperator(token) == Operator.Dot)
          {
            string keyword2 = scanner.GetIdentifier(token2);
            if (signature.GetSubSignature(keyword2) == null)
            {
              // The second identifier is not a sub-signature of the first, so it is left for the
              // parser.
              scanner.SetPosition(token2);
            }
          }
          else
          {
            scanner.SetPosition(token2);
          }
        }
      }
      else
      {
        scanner.SetPosition(token1);
      }

      IParser2 parser = SystemInstances.LanguageModelMgr.CreateParser(scanner) as IParser2;
      if (parser == null || parser.ParseExpression() == null)
      {
        return false;
      }

      // Tokens left after the parsed expression make the whole string invalid.
      if (scanner.GetNext(out token) != TokenType.Eof)
      {
        return false;
      }
      return true;
    }
  }
}
