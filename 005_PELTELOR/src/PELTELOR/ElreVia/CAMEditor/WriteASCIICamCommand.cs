/*
 * Commands for the CAM editor that write the current CAM object as an ASCII table and read or
 * write it as a .cam file, plus the category that groups them. Each command works in two steps:
 * CreateBatchArguments shows file (and point-count) dialogs and packs the choices into a string
 * array, and ExecuteBatch unpacks that array and calls ASCIICAMhelper. An empty or too-short array
 * means the user cancelled, and ExecuteBatch then returns without acting. GetCAMObject is called
 * with false for enabling, visibility and default file names, and with true in ExecuteBatch of the
 * .cam read and write commands. All three commands report CAMCommandCategory.Guid as their
 * category.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Commands;

using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Controls.MessageBoxes;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CAMEditor
{
    /// <summary>
    /// Writes the CAM object's data into a text file as a table, sampled at a point count the user
    /// chooses.
    /// </summary>
    [TypeGuid("{18917806-7809-4176-9840-9170C61C4DB5}")]
    [AssociatedOnlineHelpTopic("elrevia_softmotion.chm::/_sm_cmd_write_cam_data_into_ascii_table.htm")]
    [AssociatedOnlineHelpTopic("core.CAMEditor.CAM.chm::/writecamdataintoasciitable.htm")]
    public class WriteASCIICamCommand : IStandardCommand
    {
        #region ICommand Members
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
        #endregion

        #region IBatchableCommand Members

        public string[] BatchCommand
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IStandardCommand Members

        public Guid Category
        {
            get
            {
                return CAMCommandCategory.Guid;
            }
        }

        public string Description
        {
            get
            {
                return Strings.WriteASCIICamDescription; 
            }
        }

        public bool Enabled
        {
            // A null result from GetCAMObject also fails the type test, so the command is disabled
            // when no CAM object is available.
            get { return ASCIICAMhelper.GetCAMObject(false) is _3S.ElreVia.CAMObject.ICAMObject3; }
        }

        /// <summary>
        /// Expects exactly {file name, point count}; null or fewer than two entries is treated as a
        /// cancelled dialog and ignored.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                return;
            if (arguments.Length < 2)
                return;
            if (arguments.Length > 2)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
            string filename = arguments[0];
            // Int32.Parse throws on non-numeric text, and nothing here catches it, unlike the .cam
            // commands which wrap their helper call.
            int points = Int32.Parse(arguments[1]);

            ASCIICAMhelper helper = new ASCIICAMhelper();

            // A false return from the helper is turned into a general error message; no exception
            // handling surrounds this call.
            if (helper.WriteASCIIFile(ASCIICAMhelper.GetCAMObject(false), filename, points) == false)
            {
                DisplayMessage.Error(Strings.CouldNotWriteASCIIFile);
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Name
        {
            get
            {
                return Strings.WriteASCIICam;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Never offered in context menus; elsewhere shown only while Enabled is true.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && Enabled;
        }

        /// <summary>
        /// Cancelling the save dialog yields an empty array, while cancelling the points dialog
        /// leaves the result null; ExecuteBatch ignores both. Example: saving "Cam1.txt" with 500
        /// points returns {"...\Cam1.txt", "500"}.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            string title = Strings.WriteASCIICam;
            SaveFileDialog dlg = new SaveFileDialog();
            // Relies on being invoked only while Enabled holds: a CAM object of another type makes
            // the cast throw, and a null object makes the next line throw.
            _3S.ElreVia.CAMObject.ICAMObject3 ICAMObject = (_3S.ElreVia.CAMObject.ICAMObject3)ASCIICAMhelper.GetCAMObject(false);
            dlg.FileName = ICAMObject.Name + ".txt";

            dlg.DefaultExt = ".txt";
            dlg.Filter = "ASCII files (*.txt)|*.txt";
            dlg.Title = title;
            
            string[] arguments = null;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                NumberPointsDialog PointsDlg = new NumberPointsDialog();
                
                // The points dialog accepts 2 to 100000 and starts at the object's own point
                // count.
                PointsDlg.Min = 2;
                PointsDlg.Max = 100000;

                PointsDlg.Value = ICAMObject.Properties.Points;

                if (PointsDlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    arguments = new string[2];
                    arguments[0] = dlg.FileName;
                    arguments[1] = PointsDlg.Value.ToString();
                }
            }
            else
            {
                arguments = new string[0];
            }
            return arguments;
        }

        #endregion
    }
    
    /// <summary>
    /// Imports a .cam file into the current CAM object.
    /// </summary>
    [TypeGuid("{894AA1F7-7E5B-4a72-BB74-93E5BB829D06}")]
    [AssociatedOnlineHelpTopic("elrevia_softmotion.chm::/_sm_cmd_read_cam_online_file.htm")]
    [AssociatedOnlineHelpTopic("core.CAMEditor.CAM.chm::/readcamonlinefile.htm")]
    public class ReadCamFileCommand : IStandardCommand
    {
        #region ICommand Members

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
        #endregion

        #region IBatchableCommand Members

        public string[] BatchCommand
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IStandardCommand Members

        public Guid Category
        {
            get
            {
                return CAMCommandCategory.Guid;
            }
        }

        public string Description
        {
            get
            {
                return Strings.ReadCamDescription; 
            }
        }

        public bool Enabled
        {
            get { return ASCIICAMhelper.GetCAMObject(false) is _3S.ElreVia.CAMObject.ICAMObject3; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Unlike the ASCII write command, a null array is an error here, while an empty one
            // (cancel or missing file) is silently ignored.
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length < 1)
                return;
            if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
            string filename = arguments[0];

            ASCIICAMhelper helper = new ASCIICAMhelper();
            // Fetched with true here, whereas all the enabling and dialog code uses false.
            _3S.ElreVia.CAMObject.ICAMObject obj = ASCIICAMhelper.GetCAMObject(true);

            // An exception from parsing is not shown in detail; the user gets the same general
            // error as for a false return.
            try
            {
                if (helper.ReadCamFile(obj, filename) == false)
                {
                    DisplayMessage.Error(Strings.ImportNotSuccessful);
                }
            }
            catch
            {
                //Something goes wrong on parsing the file. Don't display a message box containing the error.
                DisplayMessage.Error(Strings.ImportNotSuccessful);
            }
            finally
            {
                // Runs after success, a false return or an exception alike, so any object marked
                // IsToModify is always passed back through SetObject.
                if (obj != null && obj.MetaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(obj.MetaObject, true, null);
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Name
        {
            get
            {
                return Strings.ReadCamFile;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && Enabled;
        }

        /// <summary>
        /// Pre-fills the dialog with the object's name plus ".cam" only when an object exists.
        /// Returns an empty array on cancel or when the chosen file does not exist, so ExecuteBatch
        /// does nothing then.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            string title = Strings.ReadCamTitle;
            OpenFileDialog dlg = new OpenFileDialog();
            _3S.ElreVia.CAMObject.ICAMObject obj = ASCIICAMhelper.GetCAMObject(false);
            if (obj != null)
                dlg.FileName = obj.Name + ".cam";
            dlg.DefaultExt = ".cam";
            dlg.Filter = "Cam files (*.cam)|*.cam";
            dlg.Title = title;
            string[] arguments = new string[0];
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The existence check happens here, before ExecuteBatch, so a missing file
                // produces a FileNotFound message rather than the general import error.
                if (AuthFile.Exists(dlg.FileName) == false)
                {
                    DisplayMessage.Error(Strings.FileNotFound);
                }
                else
                {
                    arguments = new string[1];
                    arguments[0] = dlg.FileName;
                }
            }
            return arguments;
        }

        #endregion
    }

    /// <summary>
    /// Saves the current CAM object as a .cam file.
    /// </summary>
    [TypeGuid("{85E190B2-8534-4041-A719-185616504303}")]
    [AssociatedOnlineHelpTopic("elrevia_softmotion.chm::/_sm_cmd_write_cam_online_file.htm")]
    [AssociatedOnlineHelpTopic("core.CAMEditor.CAM.chm::/writecamonlinefile.htm")]
    public class WriteCamFileCommand : IStandardCommand
    {
        #region ICommand Members

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
        #endregion

        #region IBatchableCommand Members

        public string[] BatchCommand
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IStandardCommand Members

        public Guid Category
        {
            get
            {
                return CAMCommandCategory.Guid;
            }
        }

        public string Description
        {
            get
            {
                return Strings.WriteCamDescription; 
            }
        }

        public bool Enabled
        {
            get { return ASCIICAMhelper.GetCAMObject(false) is _3S.ElreVia.CAMObject.ICAMObject3; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Same argument rules as ReadCamFileCommand: null throws, empty means cancelled, more
            // than one entry throws.
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length < 1)
                return;
            if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
            string filename = arguments[0];

            ASCIICAMhelper helper = new ASCIICAMhelper();
            // Like the read command, the object is fetched with true for the actual operation.
            _3S.ElreVia.CAMObject.ICAMObject obj = ASCIICAMhelper.GetCAMObject(true);
 
            // Write errors are handled like read errors; they show the same general message as a
            // false return from WriteCamFile.
            try
            {
                if (helper.WriteCamFile(obj, filename) == false)
                {
                    DisplayMessage.Error(Strings.ImportNotSuccessful);
                }
            }
            catch
            {
                //Something goes wrong on writing the file. Don't display a message box containing the error.
                DisplayMessage.Error(Strings.ImportNotSuccessful);
            }
            finally
            {
                // Mirrors the read command: the object is handed back through SetObject whenever
                // IsToModify is set, whatever the outcome of the write.
                if (obj != null && obj.MetaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(obj.MetaObject, true, null);
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Name
        {
            get
            {
                return Strings.WriteCamFile;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && Enabled;
        }

        /// <summary>
        /// No existence check is needed since the file is being created; the result holds one path,
        /// or none if the dialog was cancelled.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            string title = Strings.WriteCamFileTitle;
            SaveFileDialog dlg = new SaveFileDialog();
            _3S.ElreVia.CAMObject.ICAMObject obj = ASCIICAMhelper.GetCAMObject(false);
            if (obj != null)
                dlg.FileName = obj.Name + ".cam";
            dlg.DefaultExt = ".cam";
            dlg.Filter = "Cam files (*.cam)|*.cam";
            dlg.Title = title;

            string[] arguments = new string[0];
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                arguments = new string[1];
                arguments[0] = dlg.FileName;
            }
            return arguments;
        }

        #endregion
    }

    /// <summary>
    /// Groups the CAM commands; its own TypeGuid is the value the commands return from Category.
    /// </summary>
    [TypeGuid("{D5742EFC-F5E7-4afa-80AA-70F0D0946949}")]
    public class CAMCommandCategory : ICommandCategory
    {
        public static Guid Guid
        {
            get 
            {
                // Reads the GUID from this class's TypeGuid attribute by reflection on every
                // access; indexing [0] throws if the attribute is missing.
                return ((TypeGuidAttribute)typeof(CAMCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
        #region ICommandCategory Members

        public string Description
        {
            // Both texts come from the localized Strings resources.
            get { return Strings.CamCategoryDescription; }
        }

        public string Text
        {
            get { return Strings.CamCategoryText; }
        }

        #endregion
    }
}
