using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// The settings a visual manager stores for the visualizations of its application, written from their callers:
    /// the visualization mode that compilers before 3.3.2 read (newer ones ask the clients below the manager).
    /// </summary>
    [TypeGuid("{BE4E6A49-2888-4D87-894F-CD50A16C11C8}")]
    [StorageVersion("3.3.0.0")]
    public class VisualManagerViewSettings : GenericObject2, IVisualManagerViewSettings2, IVisualManagerViewSettings3
    {
        [DefaultSerialization("InternalVisualization")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private bool _bInternalVisualization;

        public bool InternalVisualization
        {
            get { return _bInternalVisualization; }
            set { _bInternalVisualization = value; }
        }
    

        [DefaultSerialization("StartVisu")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _StartVisu = "";

        /// <summary>The visualization the clients start with.</summary>
        public string StartVisu
        {
            get { return _StartVisu; }
            set { _StartVisu = value; }
        }

        [DefaultSerialization("OldStartVisu")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _OldStartVisu = null;

        /// <summary>The start visualization that compilers before 3.3 read.</summary>
        public string OldStartVisu
        {
            get { return _OldStartVisu; }
            set { _OldStartVisu = value; }
        }

        [DefaultSerialization("OpenTargetvisu")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private bool _OpenTargetvisu = false;

        /// <summary>Whether the target visualization starts (without a target client of its own).</summary>
        public bool OpenTargetvisu
        {
            get { return _OpenTargetvisu; }
            set { _OpenTargetvisu = value; }
        }

        [DefaultSerialization("BestFit")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private bool _BestFit = false;

        /// <summary>Whether the visualization is scaled to the display.</summary>
        public bool BestFit
        {
            get { return _BestFit; }
            set { _BestFit = value; }
        }

        [DefaultSerialization("ClientSizeMode")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(VisualClientSizeMode.AutoDetect)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private VisualClientSizeMode _ClientSizeMode = VisualClientSizeMode.AutoDetect;

        /// <summary>How the display size is found.</summary>
        public VisualClientSizeMode ClientSizeMode
        {
            get { return _ClientSizeMode; }
            set { _ClientSizeMode = value; }
        }

        [DefaultSerialization("ClientWidth")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private int _ClientWidth = 0;

        /// <summary>The display width, where the size mode is user defined.</summary>
        public int ClientWidth
        {
            get { return _ClientWidth; }
            set { _ClientWidth = value; }
        }

        [DefaultSerialization("ClientHeight")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private int _ClientHeight = 0;

        /// <summary>The display height, where the size mode is user defined.</summary>
        public int ClientHeight
        {
            get { return _ClientHeight; }
            set { _ClientHeight = value; }
        }

        [DefaultSerialization("PaintBufferSize")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(50000)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private int _PaintBufferSize = 50000;

        /// <summary>The size of the paint buffer on the controller.</summary>
        public int PaintBufferSize
        {
            get { return _PaintBufferSize; }
            set { _PaintBufferSize = value; }
        }

        [DefaultSerialization("SupportsTargetVisualizationAntialiasing")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private bool _SupportsTargetVisualizationAntialiasing = false;

        /// <summary>Whether the target draws anti-aliased.</summary>
        public bool SupportsTargetVisualizationAntialiasing
        {
            get { return _SupportsTargetVisualizationAntialiasing; }
            set { _SupportsTargetVisualizationAntialiasing = value; }
        }

        [DefaultSerialization("UseCurrentVisuGlobally")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private bool _UseCurrentVisuGlobally = false;

        /// <summary>Whether CURRENTVISU is one variable for all clients.</summary>
        public bool UseCurrentVisuGlobally
        {
            get { return _UseCurrentVisuGlobally; }
            set { _UseCurrentVisuGlobally = value; }
        }

        [DefaultSerialization("VisualizationStyle")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _VisualizationStyle = null;

        /// <summary>The visualization style.</summary>
        public string VisualizationStyle
        {
            get { return _VisualizationStyle; }
            set { _VisualizationStyle = value; }
        }

        [DefaultSerialization("Language")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _Language = null;

        /// <summary>The language the visualization starts with.</summary>
        public string Language
        {
            get { return _Language; }
            set { _Language = value; }
        }

        [DefaultSerialization("NumpadDialog")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _NumpadDialog = null;

        /// <summary>The numpad dialog (VisuDialogs.Numpad where none).</summary>
        public string NumpadDialog
        {
            get { return _NumpadDialog; }
            set { _NumpadDialog = value; }
        }

        [DefaultSerialization("KeypadDialog")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _KeypadDialog = null;

        /// <summary>The keypad dialog (VisuDialogs.Keypad where none).</summary>
        public string KeypadDialog
        {
            get { return _KeypadDialog; }
            set { _KeypadDialog = value; }
        }

        [DefaultSerialization("InputWithLimitsDialog")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _InputWithLimitsDialog = null;

        /// <summary>The input-with-limits dialog (VisuDialogs.TextinputWithLimits where none).</summary>
        public string InputWithLimitsDialog
        {
            get { return _InputWithLimitsDialog; }
            set { _InputWithLimitsDialog = value; }
        }

        [DefaultSerialization("UseInputWithLimits")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private bool _UseInputWithLimits = false;

        /// <summary>Whether inputs show their limits.</summary>
        public bool UseInputWithLimits
        {
            get { return _UseInputWithLimits; }
            set { _UseInputWithLimits = value; }
        }

        /// <summary>The display size, where the size mode is user defined.</summary>
        public System.Drawing.Size ClientSize => new System.Drawing.Size(_ClientWidth, _ClientHeight);
    

        [DefaultSerialization("ChangePasswordDialog")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _ChangePasswordDialog = null;

        /// <summary>The change-password dialog (the library's VisuUserManagement.VUM_ChangePassword where none).</summary>
        public string ChangePasswordDialog
        {
            get { return _ChangePasswordDialog; }
            set { _ChangePasswordDialog = value; }
        }

        [DefaultSerialization("ChangeConfigDialog")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _ChangeConfigDialog = null;

        /// <summary>The user-management dialog (the library's VisuUserManagement.VUM_UserManagement where none).</summary>
        public string ChangeConfigDialog
        {
            get { return _ChangeConfigDialog; }
            set { _ChangeConfigDialog = value; }
        }

        [DefaultSerialization("GuidShowChangePasswordDialogFunction")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private Guid _GuidShowChangePasswordDialogFunction = Guid.Empty;

        /// <summary>The guid of the function that opens a change-password dialog of the project's own.</summary>
        public Guid GuidShowChangePasswordDialogFunction
        {
            get { return _GuidShowChangePasswordDialogFunction; }
            set { _GuidShowChangePasswordDialogFunction = value; }
        }

        [DefaultSerialization("GuidShowChangeConfigDialogFunction")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private Guid _GuidShowChangeConfigDialogFunction = Guid.Empty;

        /// <summary>The guid of the function that opens a user-management dialog of the project's own.</summary>
        public Guid GuidShowChangeConfigDialogFunction
        {
            get { return _GuidShowChangeConfigDialogFunction; }
            set { _GuidShowChangeConfigDialogFunction = value; }
        }

        [DefaultSerialization("TransferFilesToPlc")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(true)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private bool _TransferFilesToPlc = true;

        /// <summary>Whether the download transfers the visualization's files (images, text lists, fonts) to the PLC.</summary>
        public bool TransferFilesToPlc
        {
            get { return _TransferFilesToPlc; }
            set { _TransferFilesToPlc = value; }
        }

        [DefaultSerialization("TransferSvgAndConvertedImages")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private bool _TransferSvgAndConvertedImages = false;

        /// <summary>Whether a download sends an image's original file (an SVG) along with the image it was converted to for the target.</summary>
        public bool TransferSvgAndConvertedImages
        {
            get { return _TransferSvgAndConvertedImages; }
            set { _TransferSvgAndConvertedImages = value; }
        }
    }
}
