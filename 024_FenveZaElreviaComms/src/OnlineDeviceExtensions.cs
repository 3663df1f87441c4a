using _3S.ElreVia.Core.Online;
using FenveZa.ElreVia.Comms;

namespace FenveZa.Elrevia.Comms
{
	/// <summary>The DUP online services of a drive's online device (one per device), as its online application reaches them.</summary>
	internal static class OnlineDeviceExtensions
	{
		public static IDupOnlineServices GetOnlineService(this IOnlineDevice onlineDevice)
		{
			return DupOnlineServices.GetOnlineService(onlineDevice);
		}

		public static void ReleaseOnlineService(this IOnlineDevice onlineDevice)
		{
			DupOnlineServices.ReleaseOnlineService(onlineDevice);
		}
	}
}
