/*
 * Editor for a Sercos III master connector, made of a master page and a CC page. Reload creates
 * both pages fresh and passes them the frame and the connector ID, so it must run before Pages,
 * Save or Select. The CC page is always loaded and saved, but it is listed among the pages only
 * when CC is supported and the connector says so. Select sends positions carrying the CC position
 * bits to the CC page.
 */
using System;
using System.Linq;

using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core;
using System.Xml.XPath;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3MasterEditorBase : IConnectorEditor, IBaseDeviceEditor2
    {
        private SercosMasterPage _masterPage;
        private SercosCCPage _ccPage;
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;

        public Sercos3MasterEditorBase()
        {
        }

        #region IConnectorEditor Members
        #region IBaseDeviceEditor Members

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                // A null frame is ignored, so the editor keeps the frame it had.
                if (value == null)
                {
                    return;
                }
                _ParentFrame = value;
            }
        }

        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId = value;
            }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public bool HideGenericEditor
        {
            get
            {
                return true;
            }
        }

        public IEditorPage[] Pages
        {
            get
            {
                // The CC page is shown only when the adaption supports CC, the connector has the
                // SERCOS_SUPPORTSCC parameter, and that parameter's value parses as true. A
                // missing, empty or unparsable value gives only the master page.
                if (SercosIIIAdaption.IsCCSupported)
                {
                    IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                    if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_SUPPORTSCC))
                    {
                        bool bValue = false;
                        string stValue = connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_SUPPORTSCC).Value;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            Boolean.TryParse(stValue, out bValue);
                            if (bValue)
                            {
                                return new IEditorPage[] { _masterPage, _ccPage };
                            }
                        }
                    }
                }
                return new IEditorPage[] { _masterPage };
            }
        }

        public void Reload()
        {
            _masterPage = new SercosMasterPage();
            _masterPage.ConnectorEditorFrame = ConnectorEditorFrame;
            _masterPage.ConnectorId = ConnectorId;
            _masterPage.Reload();
            
            _ccPage = new SercosCCPage();
            _ccPage.ConnectorEditorFrame = ConnectorEditorFrame;
            _ccPage.ConnectorId = ConnectorId;
            _ccPage.Reload();
        }

        public void Save(bool bCommit)
        {
            _masterPage.Save(bCommit);
            _ccPage.Save(bCommit);
        }

        #endregion
        #endregion

        #region IBaseDeviceEditor2 Members

        public IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            // The position matches only when all bits of SERCOS_CC_POSITION_ID are set in it.
            // Other positions return null, so no page is selected.
            if ((lPosition & Sercos3Constants.SERCOS_CC_POSITION_ID) == Sercos3Constants.SERCOS_CC_POSITION_ID)
            {
                _ccPage.Select(lPosition, nLength);
                return _ccPage;
            }
            return null;
        }

        /// <summary>
        /// Every pair of positions compares as equal.
        /// </summary>
        public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
        {
            return 0;
        }

        #endregion
    }
}
