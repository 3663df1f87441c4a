/*
 * Holds an editor frame or module editor helper and writes connector parameters through
 * ParamHelper, giving them read access online and offline.
 */
using System;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	public class ParamWriter
	{
		private IConnectorEditorFrame m_editor;

		private IIoModuleEditorHelper m_editorhelper;

		public ParamWriter(IConnectorEditorFrame editor, IIoModuleEditorHelper editorhelper)
		{
            // At least one of the two is required, because SetConfigParameter falls back from the
            // frame to the helper.
            if (editor == null && editorhelper == null)
            {
                throw new ArgumentException("editor and editorhelper both null");
            }
            this.m_editor = editor;
			this.m_editorhelper = editorhelper;
		}

		public bool Write(IConnector con, long lParamNumber, string sValue, string sName, string sType)
		{
			return ParamHelper.SetConfigParameter(this.m_editor, this.m_editorhelper, con, lParamNumber, sValue, sName, AccessRight.Read, AccessRight.Read, sType);
		}
	}
}
