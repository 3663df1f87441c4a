/*
 * Plugs the J1939 editors into the device editor. The factory claims connectors of the manager and
 * device module types and creates a matching editor, and each editor exposes one or more editor
 * pages. Both editors register their pages once on the first Reload, then reload every page on
 * each call, and save only on commit. The device editor shares one UniqueVariableCreator between
 * its transmit and receive pages, so identifiers generated for both are unique against the PLC's
 * declarations and against each other.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages;
using System.Runtime.InteropServices;
using _3S.ElreVia.Core.Objects;
using System.Xml.Schema;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditorJ1939;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [TypeGuid("{585CEBC8-8E34-4987-810F-04A2A9A996D5}")]
    public class J1939EditorFactory : IConnectorEditorFactory
    {
        #region IConnectorEditorFactory Members

        /// <override></override>
        public Int32 GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // Scores 1000 for the manager and device module types and -1 for any other type.
            if (connector.ModuleType == J1939Constants.MANAGER_TYPE ||
                connector.ModuleType == J1939Constants.DEVICE_TYPE)
            {
                return 1000;
            }
            return -1;
        }

        /// <override></override>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            if (connector.ModuleType == J1939Constants.MANAGER_TYPE)
            {
                return new J1939ManagerConnectorEditor();
            }
            if (connector.ModuleType == J1939Constants.DEVICE_TYPE)
            {
                return new J1939DeviceConnectorEditor();
            }
            // Any other module type yields no editor.
            return null;
        }
        #endregion
    }

    internal abstract class J1939EditorBase : IConnectorEditor, IBaseDeviceEditor2
    {
        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }
        #region IConnectorEditor abstract Members

        /// <override></override>
        public abstract IEditorPage[] Pages { get;  }

        /// <override></override>
        public abstract void Reload();

        /// <override></override>
        public abstract void Save(bool bCommit);

        #endregion
        #region IConnectorEditor Members

        /// <override></override>
        public int ConnectorId
        { get; set; }

        /// <override></override>
        public IConnectorEditorFrame ConnectorEditorFrame
        { get; set; }
        #endregion

        #region IBaseDeviceEditor2
        public bool HideGenericEditor
        {
            get { return true; }
        }
        #endregion
        #region IConnectorEditor Members

        /// <override></override>
        public IEditorPage Select(Int64 lPosition, int nOffset, int nLength)
        {
            // An offset of -1 selects nothing. Otherwise the first page deriving from
            // EditorPageBase that accepts the position wins, and pages of other types are skipped.
            if (nOffset != -1)
            {
                foreach (IEditorPage page in this.Pages)
                {
                    if (page is EditorPageBase)
                    {
                        // The offset is cast to short without overflow checks, so values beyond
                        // its range wrap; for example, 70000 becomes 4464.
                        if ((page as EditorPageBase).TrySelection(lPosition, unchecked((short)nOffset), nLength))
                        {
                            return page;
                        }
                    }
                }
            }
            return null;
        }

        /// <override></override>
        public int ComparePositions(Int64 nPosition1, int nOffset1, Int64 nPosition2, int nOffset2)
        {
            // Treats every pair of positions as equal.
            return 0;
        }

        #endregion
    }

    internal class J1939ManagerConnectorEditor : J1939EditorBase
    {
        #region Properties
        /// <summary> <override></override>
        public override IEditorPage[] Pages
        {
            get { return new IEditorPage[] { _databasepage }; }
        }
        #endregion
        #region Methods
        /// <summary> <override></override>
        public override void Reload()
        {
            try
            {
                // Registration and the Disposed hook run only once per editor instance; later
                // Reload calls just refresh the page.
                if (!_bInit)
                {
                    _databasepage.Register(this);
                    _databasepage.Disposed += delegate
                    {
                        // Pairs the registration above with an unregistration when the page is
                        // disposed.
                        _databasepage.Unregister();
                    };
                    _bInit = true;
                }
                _databasepage.Reload();
            }
            catch (Exception exc)
            {
                // Exceptions from registering or reloading are reported as an information message
                // and not rethrown, so Reload returns normally.
                APEnvironment.MessageService.Information(exc.ToString(), MessageKeys.ExceptionMessage);

            }
        }

        /// <summary> <override></override>
        public override void Save(bool bCommit)
        {
            // A non-committing save does nothing.
            if (bCommit)
            {
                _databasepage?.Save(bCommit);
            }
        }
        #endregion
        #region fields
        private bool _bInit = false;
        private DatabaseEditorPage _databasepage = new DatabaseEditorPage();
        #endregion
    }

    internal class J1939DeviceConnectorEditor : J1939EditorBase
    {
        #region Properties
        /// <summary> <override></override>
        public override IEditorPage[] Pages
        {
            get
            {
                // Local devices get the receive page as a third page; other devices show only the
                // general and transmit pages.
                bool bIsLocalDevice = J1939Helper.IsLocalDevice(this.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                IConnectorParameterSet hostParameterSet = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false).HostParameterSet;
                IParameter enableParameter = hostParameterSet.GetParameter(J1939Constants.ECU_LOCALDEVICE);

                if (bIsLocalDevice)
                {
                    return new IEditorPage[] { _GeneralPage, _TxSignalPage, _RxSignalPage };
                }
                else
                {
                    return new IEditorPage[] { _GeneralPage, _TxSignalPage };
                }
            }
        }
        #endregion
        #region Methods
        /// <summary> <override></override>
        public override void Reload()
        {
            try
            {
                if (!_bInit)
                {
                    _GeneralPage.register(this);
                    _GeneralPage.Disposed += delegate
                    {
                        _GeneralPage.unregister();
                    };
                    // The signal pages are given this editor before their first Reload below.
                    _RxSignalPage.SetEditor(this);
                    _TxSignalPage.SetEditor(this);

                    _bInit = true;
                }
                // Every page is reloaded each time, including the receive page even when Pages
                // does not list it.
                _GeneralPage.Reload();
                _TxSignalPage.Reload();
                _RxSignalPage.Reload();
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Information(exc.ToString(), MessageKeys.ExceptionMessage);

            }
        }

        /// <summary> <override></override>
        public override void Save(bool bCommit)
        {
            if (bCommit)
            {
                _GeneralPage?.Save(bCommit);
                // One creator is built per commit from the PLC device associated with this
                // connector and passed to both signal pages. Identifiers it hands out for one page
                // are therefore excluded for the other.
                UniqueVariableCreator uniqueVariableCreator = new UniqueVariableCreator(J1939Helper.GetPLCDevice(this.ConnectorEditorFrame.GetAssociatedDeviceObject(false)));
                _TxSignalPage?.Save(bCommit, uniqueVariableCreator);
                _RxSignalPage?.Save(bCommit, uniqueVariableCreator);
            }
        }
        #endregion
        #region fields
        private bool _bInit = false;
        private ECUEditorPage _GeneralPage = new ECUEditorPage();
        private SignalEditorPage _TxSignalPage = new SignalEditorPage(true);
        private SignalEditorPage _RxSignalPage = new SignalEditorPage(false);
        #endregion
    }

    /// <summary>
    /// Generates identifiers that clash neither with declarations of the PLC's I/O application nor
    /// with names it has already returned.
    /// </summary>
    public class UniqueVariableCreator
    {
        public UniqueVariableCreator(IDeviceObject PLC)
        {
            _PLC = PLC;
        }

        private void Initialize()
        {
            Guid ioAppGuid = J1939Helper.GetIoApplicationGuid(_PLC);
            // Collects the names of every declaration in a precompile scope of the I/O
            // application; this query runs only on the first non-empty check.
            _declInfo = APEnvironment.LanguageModelMgr.GetPrecompileContext(ioAppGuid).CreatePrecompileScope(Guid.Empty).GetAllDeclarations();
            _hsIdentifier = new HashSet<string>();
            foreach (_3S.ElreVia.Core.LanguageModel.IIdentifierInfo info in _declInfo)
                _hsIdentifier.Add(info.Name);
        }

        /// <summary>
        /// Appends an increasing counter until the name is free, adding an underscore only if the
        /// base lacks a trailing one. If "Speed" and "Speed_1" are taken, the result is "Speed_2",
        /// and the base "Val_" gives "Val_1". An empty base is never accepted and becomes "_1" or a
        /// later number.
        /// </summary>
        public string CreateUniqueIdentifier(string stBaseName)
        {
            int count = 1;
            String stIdentifier = stBaseName;
            while (!CheckUniqueIdentifier(stIdentifier))
            {
                if (stBaseName.EndsWith("_"))
                    stIdentifier = stBaseName + count.ToString();
                else
                    stIdentifier = stBaseName + "_" + count.ToString();
                count++;
            }
            // Recording the result makes a second call with the same base return a different name.
            _hsIdentifier.Add(stIdentifier);
            return stIdentifier;
        }

        private Boolean CheckUniqueIdentifier(string stIdentifier)
        {
            if (stIdentifier == "")
                return false;

            // Loaded lazily, so constructing the creator queries nothing until the first non-empty
            // check.
            if (_declInfo == null)//LazyLoading
                Initialize();

            if (_hsIdentifier.Contains(stIdentifier))
                return false;

            return true;
        }

        private _3S.ElreVia.Core.LanguageModel.IIdentifierInfo[] _declInfo = null;
        private HashSet<string> _hsIdentifier = null;
        private IDeviceObject _PLC;
    }

}
