/*
 * Holds one byte-order setting, read and written through MotorolaByteOrder and backed by a private
 * field that starts as false.
 */
using System.Windows.Forms;
using System.Security.Permissions;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSH
{
	/// <summary>
	/// Einstellungen für den Hitachi Codegenerator.
	/// </summary>
	internal class SHOptions : IRiscOptions
	{
        private bool m_bMotorola;
        public bool MotorolaByteOrder
        {
            get	{ return m_bMotorola; }
            set	{ m_bMotorola = value; }
        }
 	}
}
