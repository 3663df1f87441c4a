/*
 * Resolves an expression to a variable reference within the device's application, returning null
 * when there is no context, device or application Guid. If the language model manager supports
 * ILanguageModelManager22, it also passes the device's project handle and object Guid.
 */
using System;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
  internal static class VarReferenceHelper
  {
    internal static IVarRef GetVarReference(ISMDeviceContext smc, string stExpression)
    {
      // A null context leaves device null and guidApp empty, so the method returns null.
      IDeviceObject device = null;
      if (smc != null)
        device = smc.GetDevice(false);
      Guid guidApp = Guid.Empty;
      if (smc != null)
        guidApp = smc.GetAppGuid();

      if (device == null ||
          guidApp == Guid.Empty)
        return null;

      if (APEnvironment.LanguageModelMgr is ILanguageModelManager22)
      {
        return ((ILanguageModelManager22)APEnvironment.LanguageModelMgr).GetVarReference(
                 guidApp, String.Empty, stExpression,
                 ((IDeviceObject)device).MetaObject.ProjectHandle, ((IDeviceObject)device).MetaObject.ObjectGuid);
      }
      else
      {
        return APEnvironment.LanguageModelMgr.GetVarReference(guidApp, stExpression);
      }
    }
  };
}
