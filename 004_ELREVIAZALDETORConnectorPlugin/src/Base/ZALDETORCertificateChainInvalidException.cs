/*
 * Raised when a request's TLS certificate trust check fails; it carries the message and the
 * original WebException.
 */
using System;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
  public class ZALDETORCertificateChainInvalidException : ZALDETORException
  {
    public ZALDETORCertificateChainInvalidException(string stMessage, System.Exception innerException) : base(stMessage,
      innerException)
    {
    }
  }
}
