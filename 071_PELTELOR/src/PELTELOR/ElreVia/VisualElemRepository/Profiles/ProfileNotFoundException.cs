using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>No profile (or extension) of the name is in any repository source.</summary>
	public class ProfileNotFoundException : Exception
	{
		public ProfileNotFoundException(string stProfileName)
			: base(string.Format(Strings.ProfileNotFound_Pattern, stProfileName))
		{
		}
	}
}
