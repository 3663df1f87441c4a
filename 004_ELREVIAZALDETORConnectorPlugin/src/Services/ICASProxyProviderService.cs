using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using AdysTech.CredentialManager;
using _3S.ElreVia.VersionCompatibilityManager;
// using _3S.ElreVia.Core.ApplicationStartup; // host namespace that nothing here uses (the stand-in has no type in it)
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using System.Net.Http;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	/// <summary>
	/// Callbacks from proxy login actions on <see cref="_3S.ElreVia.Core.Client.IClientProvider"/>.
	/// </summary>
	/// <remarks>
	/// We need to override the behavior of upstream client providers to circumvent the ommision of credentials
	/// that <see cref="HttpRequestMessage"/> in .NET Framework does.
	/// </remarks>
	internal interface ICASProxyProviderService
	{
		/// <summary>
		/// InteractiveLoginRequired may show a dialog to the user, while LoginRequired is expected
		/// to work without asking.
		/// </summary>
		void LoginRequired(ZaldetorProxyLoginRequiredEventArgs args);
		void InteractiveLoginRequired(ZaldetorProxyLoginRequiredEventArgs args);
	}
}
