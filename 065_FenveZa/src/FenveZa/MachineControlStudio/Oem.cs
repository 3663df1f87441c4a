/*
 * Provides fixed company and application name strings through static read-only properties, with no
 * state.
 */
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio
{
	internal class Oem
	{
		public static string CompanyName
		{
			get { return "FenveZa"; }
		}

		public static string ApplicationName
		{
			get { return "Machine Control Studio"; }
		}

	}
}
