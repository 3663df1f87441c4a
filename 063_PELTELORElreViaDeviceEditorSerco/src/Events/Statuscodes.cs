using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.Events
{
	/// <summary>
	/// The texts of the Sercos status codes (S-0-0390), by keys "StatusCode_&lt;class&gt;_&lt;slot&gt;_&lt;number&gt;"
	/// in hex, and the message of a failed read. Statuscodes.resx holds them.
	/// </summary>
	internal class Statuscodes
	{
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (s_resourceManager == null)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceEditorSercos3.Events.Statuscodes", typeof(Statuscodes).Assembly);
				return s_resourceManager;
			}
		}

		/// <summary>The read failed; {0} is the error code in hex.</summary>
		internal static string MessageError
		{
			get { return ResourceManager.GetString("MessageError"); }
		}
	}
}
