using _3S.ElreVia.Core.Objects;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IZaldetorBootApplicationSuppressor
	{
		/// <summary>
		/// Checks the given project application to determine whether it should be suppressed when
		/// uploading boot applications to the server.
		/// </summary>
		/// <returns>True if the given application should be suppressed and not uploaded.</returns>
		/// <remarks>
		/// Uploading an application that will not work anyway is pointless and would lead to user confusion;
		/// thus, we won't allow that. Instead, we silently filter the application out.
		/// </remarks>
		/// <example>
		/// We cannot upload and boot CPP applications that run on Raspberry Pi, so there is no point in
		/// creating a boot application image for those.
		/// </example>
		bool SuppressesApplication(IMetaObjectStub app, out string appReason);
	}
}
