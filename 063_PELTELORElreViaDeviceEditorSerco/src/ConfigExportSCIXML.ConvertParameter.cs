using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	internal partial class ConfigExportSCIXML {
		/// <summary>
		/// Adds the startup list item as an SCI parameter: written (WR), read and compared (RDCMP)
		/// or executed (EXEC); its value and mask as bytes of its size; a jump on error goes to its
		/// line moved by the offset of that line in the exported list.
		/// </summary>
		private void ConvertParameter(IDNITEM item, ArrayList arParams, int iOffset) {
			SCI.parameterType parameter = new SCI.parameterType();
			parameter.idn = item.EIDN.ToString();
			switch (item.command) {
			case IDNCOMMAND.Execute:
				parameter.action = SCI.actionType.EXEC;
				break;
			case IDNCOMMAND.Read:
				parameter.action = SCI.actionType.RDCMP;
				break;
			default:
				parameter.action = SCI.actionType.WR;
				break;
			}
			if (item.command != IDNCOMMAND.Execute && item.ulSize > 0u && !string.IsNullOrEmpty(item.stValue)) {
				byte[] data = SercosPropritaryParameterSet.ConvertStringToArray(item.stValue, item.ulSize);
				if (data != null) {
					parameter.byteSize = (uint)data.Length;
					parameter.data = data;
				}
				if (!string.IsNullOrEmpty(item.stDataMask)) {
					byte[] mask = SercosPropritaryParameterSet.ConvertStringToArray(item.stDataMask, item.ulSize);
					if (mask != null) {
						parameter.dataMask = mask;
					}
				}
			}
			if (item.bAbortWhenError) {
				parameter.abortIfError = true;
			}
			if (item.bJumpLineWhenError) {
				parameter.gotoIfError = (int)item.uiJumpLine + iOffset;
			}
			arParams.Add(parameter);
		}
	}
}
