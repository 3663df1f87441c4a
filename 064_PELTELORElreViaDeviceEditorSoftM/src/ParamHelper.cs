/*
 * Sets a numbered host parameter of a connector to a string value, creating the parameter when it
 * is missing. Every write goes through a connector obtained from the editor frame, or from the
 * module editor helper when no frame is given. With the helper, changes are saved afterwards.
 */
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	internal static class ParamHelper
	{
		/// <summary>
		/// Returns true without writing when the value already matches. Returns false when no
		/// connector can be obtained or the parameter can't be created or found.
		/// </summary>
		public static bool SetConfigParameter(IConnectorEditorFrame editor, IIoModuleEditorHelper editorhelper, IConnector con, long lParamNumber, string sValue, string sName, AccessRight arOnline, AccessRight arOffline, string sType)
		{
			IParameter parameter = con.HostParameterSet.GetParameter(lParamNumber);
			IConnector connector = null;
			if (parameter == null)
			{
				// Exceptions while obtaining the connector are swallowed and end in a false return
				// below.
				try
				{
                    if (editor == null)
                    {
                        connector = editorhelper.GetConnector(true);
                    }
                    else
                    {
                        connector = editor.GetConnector(con.ConnectorId, true);
                    }
				}
				catch
				{
				}
				if (connector == null)
				{
					return false;
				}
				parameter = connector.HostParameterSet.AddParameter(lParamNumber, sName, arOnline, arOffline, ChannelType.None, sType);
				if (parameter == null)
				{
					return false;
				}
			}
			if (!parameter.Value.Equals(sValue))
			{
				if (connector == null)
				{
					try
					{
                        if (editor == null)
                        {
                            connector = editorhelper.GetConnector(true);
                        }
                        else
                        {
                            connector = editor.GetConnector(con.ConnectorId, true);
                        }
					}
					catch
					{
					}
				}
				if (connector != null)
				{
					// The parameter is looked up again on the obtained connector, since the one
					// read from con is not the one written.
					parameter = connector.HostParameterSet.GetParameter(lParamNumber);
					if (parameter != null)
					{
						parameter.Value = sValue;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
            // A connector is set only when a parameter was added or a value changed, so an
            // unchanged value triggers no save.
            if (editor == null && connector != null)
            {
                editorhelper.Save(true, (IEditor)null);
            }
			return true;
		}
	}
}
