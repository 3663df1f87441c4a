/*
 * Shows a Sercos slave's status code on request. The Read button takes the slave's address from
 * its connector and reads four bytes from the slave through the master device. It then turns them
 * into a text from the status-code resources. An empty or unparsable address, a reply that is not
 * four bytes long, or an exception inside the try leaves the box unchanged. Only a failed read
 * writes its error code.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorSercos3;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorSercos3.Events;
using _3S.ElreVia.Utilities;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.EditorPages
{
	public partial class StatusControl : UserControl
	{
		SercosErrorControl _statuscontrol = null;
		
		public StatusControl(SercosErrorControl statuscontrol)
		{
			_statuscontrol = statuscontrol;
			InitializeComponent();
		}
		
		void _btnRead_Click(object sender, EventArgs e)
		{
			ushort devbor = 0;
			IConnector connector = _statuscontrol.ConnectorEditorFrame.GetConnector(_statuscontrol.ConnectorId, false);
			IParameter iParameterAdd = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS);
			// SERCOS Addr
			if (!String.IsNullOrEmpty(iParameterAdd.Value))
			{
				try
				{
					if (ushort.TryParse(iParameterAdd.Value, out devbor))
					{
						IDeviceObject iDeviceObject = Sercos3Notification.GetMasterDevice(connector.GetDeviceObject());
						uint error;
						byte[] data;
						// The read goes to the master device found from this connector, addressed
						// by the slave's Sercos address.
						if (APEnvironment.SercosServices.IdnRead(null, iDeviceObject.MetaObject.ObjectGuid , devbor, true, 0x186, 0x7, 1000, out data, out error))
						{
							// check if read was successful
							if (data.Length == 4)
							{								
								uint preresultint = BitConverter.ToUInt32(data, 0);
								// For example, 0x00312345 gives number 0x2345, slot 1 (bits 16-19)
								// and class 3 (bits 20 and up), so the key is StatusCode_3_1_2345.
								ushort number = (ushort)(preresultint & 0x0000ffff);
								ushort classnum = (ushort) (preresultint >> 20);
								byte slotnum = (byte) ((preresultint >> 16) & 0x000F);
								string statusresstringid = "StatusCode_" + classnum.ToString("X") + "_" + slotnum.ToString("X") + "_" + number.ToString("X").PadLeft(4, '0');
								try
								{
									string statusresstring = Statuscodes.ResourceManager.GetString(statusresstringid);
									if (String.IsNullOrEmpty(statusresstring))
 									{
										// When there is no text for that slot, the lookup retries
										// with the slot replaced by x, for example
										// StatusCode_3_x_2345.
										statusresstringid = "StatusCode_" + classnum.ToString("X") + "_x_" + number.ToString("X").PadLeft(4, '0');
										statusresstring = Statuscodes.ResourceManager.GetString(statusresstringid);
									}
									if (statusresstring != null)
									{
										// The raw code is shown as eight hex digits, such as
										// 16#00312345, followed by the text whenever one was
										// found.
										_tbStatuscode.Text = string.Format("16#{0}: ", preresultint.ToString("X").PadLeft(8, '0')) + statusresstring;
									}
									else
									{
										_tbStatuscode.Text = string.Format("16#{0}", preresultint.ToString("X").PadLeft(8, '0'));
									}
								}
								catch
								{}
							}
						}
						else
						{
							_tbStatuscode.Text = string.Format(Statuscodes.MessageError, error.ToString("X"));
						}
					}
				}
				catch
				{}
			}
		}
	}
}
