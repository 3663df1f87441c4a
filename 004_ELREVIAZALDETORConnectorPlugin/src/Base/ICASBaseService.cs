/*
 * Contract that maps any URL to the base URL of its server.
 */
using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
	public interface ICASBaseService
	{
		Uri GetServerBaseUrl(Uri anyUrl);
	}
}
