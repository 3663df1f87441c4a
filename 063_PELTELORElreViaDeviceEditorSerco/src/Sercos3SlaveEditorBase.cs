/*
 * Editor for a Sercos III slave connector, built on the base editor. It shows a slave page, plus
 * an init page unless the adaption hides it. Reload loads the base state before it creates the
 * pages. A new frame is passed to the base and to any pages that already exist. Save saves both
 * pages before the base commits.
 */
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core;
using System.Xml.XPath;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3SlaveEditorBase : Sercos3BaseEditor
    {
        private SercosSlavePage _slavePage;
        private SercosSlaveInitPage _slaveInitPage;
        /// <summary>
        /// This field is separate from the base editor's frame field; the getter below returns this
        /// one.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;

        public Sercos3SlaveEditorBase()
        {
        }

        #region IConnectorEditor Members

        public override IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                // The base and any existing pages get the value even when it is null. This class's
                // own field only takes non-null values, so the getter keeps returning the last
                // non-null frame.
                base.ConnectorEditorFrame = value;
                if (_slavePage != null)
                {
                    _slavePage.ConnectorEditorFrame = value;
                }
                if (_slaveInitPage != null)
                {
                    _slaveInitPage.ConnectorEditorFrame = value;
                }

                if (value == null)
                {
                    return;
                }
                _ParentFrame = value;
            }
        }

        #endregion

        #region IEditor Members

        public override IEditorPage[] Pages
        {
            get
            {
                // for pages with information for realtime data or so
                bool bModuleParameter = true;
                // Two pages by default, the slave page and the init page. Hiding the slave
                // parameter page leaves only the slave page.
                int nPageCounter = 2;

                if (SercosIIIAdaption.HideSlaveParamPage)
                {
                    bModuleParameter = false;
                    nPageCounter--;
                }

                IEditorPage[] editPages = new IEditorPage[nPageCounter];

                int c = 0;
                editPages[c++] = _slavePage;
                if (bModuleParameter)
                {
                    editPages[c++] = _slaveInitPage;
                }

                return editPages;
            }
        }

        #endregion

        public override void Reload()
        {
            // The base runs first so the conditions and file helper exist before the pages, which
            // get this editor, reload.
            base.Reload();

            _slavePage = new SercosSlavePage();
            _slavePage.ConnectorEditorFrame = ConnectorEditorFrame;
            _slavePage.ConnectorId = ConnectorId;
            _slavePage.Editor = this;
            _slavePage.Reload();

            _slaveInitPage = new SercosSlaveInitPage();
            _slaveInitPage.Editor = this;
            _slaveInitPage.ConnectorEditorFrame = ConnectorEditorFrame;
            _slaveInitPage.ConnectorId = ConnectorId;
            _slaveInitPage.Reload();
        }

        public override void Save(bool bCommit)
        {
            _slavePage.Save(bCommit);
            _slaveInitPage.Save(bCommit);
            base.Save(bCommit);
        }
    }
}
