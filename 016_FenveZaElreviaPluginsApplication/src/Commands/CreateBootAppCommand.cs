/*
 * Replaces the host's Create Boot Application command with a version that picks how to produce
 * boot files from the target device's program image type. ExecuteBatch resolves the application
 * from "application=" and "path=" arguments, or from the active application, and then loads its
 * device. Drive user program devices go to DupExeCodeGenerator, NextGenApplicationsModule devices
 * that are not logged in take an offline path, and every other case runs the original command. The
 * offline path cleans the build, generates code if needed, and streams the download image into
 * Application.app in the chosen folder. It then packs that file and the Application.crc beside it
 * into one output file behind a 16-byte header. The static LastFolderSelected is shared by every
 * call and remembers the last folder picked, so the intermediate file paths depend on it being set
 * before they are read.
 */
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Utils;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    #region using

    using _3S.ElreVia.ApplicationObject;
    // using _3S.ElreVia.Commands; (not in the host stand-in; nothing of it is used)
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Commands;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.Messages;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.DeviceObject;
    using FenveZa.Elrevia.Customisation.OperationMonitor;
    // using FenveZa.Common.ErrorHandling; (not in the repository; nothing of it is used)
    using FenveZa.MachineControlStudio.Common.Helpers;
    using FenveZa.MachineControlStudio.Common.Utils;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Guids = FenveZa.MachineControlStudio.Common.Guids;
    using Resources = Properties.Resources;
    

    #endregion

    /// <summary>
    /// Create Boot App Sub-class
    /// </summary>
    /// <remarks>This provides additional functionality to the native Create Boot Application Command</remarks>
    [TypeGuid("{D7F0B0D3-F665-4F87-93D0-E0F51517B892}")]
    public class CreateBootAppCommand : CustomizedStandardCommandBase
    {
        #region Constants

        /// <summary>
        /// Batch arguments are matched by prefix and the rest of the argument is the value, so
        /// "application={GUID}" yields the GUID text and "path=C:\out\boot.app" yields the file
        /// path.
        /// </summary>
        private const string ApplicationGuidArg = "application=";
        private const string PathArg = "path=";
        /// <summary>
        /// Base name of the two intermediate files, Application.app and Application.crc, which
        /// SaveBootApplication expects in LastFolderSelected and ProcessStandardFiles reads back;
        /// it is also the name the save dialog proposes.
        /// </summary>
        private const string AppFileName = "Application";
        private const string AppFileExt = ".app";
        private const string CrCFileExt = ".crc";
        /// <summary>
        /// Extension used instead of .app when the device reports hardware revision 2;
        /// VerifiedPathForDevice swaps between the two.
        /// </summary>
        private const string HWV2AppExt = ".hwv2app";
            
        /// <summary>
        /// Keys under which ProcessStandardFiles stores the raw file parts in a ByteArrayMerger, so
        /// that CreateCustomFileFormat can fetch them by name.
        /// </summary>
        private const string CrcLengthIdentifer = "CRC_File_Length";
        private const string CrcDataIdentifer = "CRC_File_Data";
        private const string ApplicationLengthIdentifer = "APP_File_Length";
        private const string ApplicationDataIdentifer = "APP_File_Data";

        #endregion
        #region Private Properties

        private static string AppFileNameWithExt
        {
            get { return AppFileName + AppFileExt; }
        }

        private static string CrCFileNameWithExt
        {
            get { return AppFileName + CrCFileExt; }
        }

        /// <summary>
        /// Full path of the intermediate application file; it moves whenever LastFolderSelected
        /// changes, so it must be read after the target folder has been stored.
        /// </summary>
        private static string LastApplicationPath
        {
            get { return Path.Combine(LastFolderSelected, AppFileNameWithExt); }
        }

        private static string LastApplicationCrCPath
        {
            get { return Path.Combine(LastFolderSelected, CrCFileNameWithExt); }
        }

        /// <summary>
        /// Static, so the folder choice carries over from one command run to the next for the life
        /// of the process.
        /// </summary>
        private static string _lastFolderSelected;

        private static string LastFolderSelected
        {
            get
            {
                // A null or empty value falls back to the primary project's path, so the first
                // dialog opens in the project folder.
                if (string.IsNullOrEmpty(_lastFolderSelected))
                {
                    _lastFolderSelected = SystemInstances.Engine.Projects.PrimaryProject.Path;
                }

                return _lastFolderSelected;
            }
            set
            {
                _lastFolderSelected = value;
            }
        }

        /// <summary>
        /// Cast with as, so the result is null when the language model manager does not implement
        /// ILanguageModelManager20.
        /// </summary>
        private static ILanguageModelManager20 LanguageModelManager
        {
            get
            {
                return SystemInstances.LanguageModelMgr as ILanguageModelManager20;
            }
        }

        private static IMessageServiceWithKeys MessageService
        {
            get
            {
                return SystemInstances.MessageService as IMessageServiceWithKeys;
            }
        }

        private static IProject PrimaryProject
        {
            get
            {
                return SystemInstances.Engine.Projects.PrimaryProject;
            }
        }
        
        #endregion

        #region ICustomizedCommand Members
        
        /// <summary>
        /// Gets the GUID of the original command.
        /// </summary>
        /// <value>The GUID of the original command.</value>
        public override Guid OriginalCommandGuid
        {
            get { return Guids.CommandGuids.Elrevia.CreateBootApplicationCommand; }
        }

        #endregion

        #region Overrides of CustomizedStandardCommandBase

        /// <summary>
        /// Overridden to ensure the correct Represented Boot Application Files are exported
        /// </summary>
        /// <param name="arguments">List of arguments to pass through to the batch</param>
        /// <param name="originalCommand">The original command</param>
        /// <remarks>
        ///  arguments[0] is reserved for the application GUID if NULL then assume the Primary project
        ///  </remarks>
        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // A null array is rejected, but an empty one means the active application is used.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            var appGuid = Guid.Empty;
            var exportPath = string.Empty;

            // Only an empty argument list falls back to the active application; if arguments are
            // given but none starts with "application=", appGuid stays empty and the method
            // returns at the check below.
            if (arguments.Length == 0)
            {
                appGuid = BuildHelper.ActiveApplicationGuid;
            }
            else
            {
                foreach (var arg in arguments)
                {
                    if (arg.StartsWith(ApplicationGuidArg))
                    {
                        // TryParse writes Guid.Empty on failure, so a malformed GUID makes the
                        // command do nothing; a later "application=" argument overrides an earlier
                        // one.
                        Guid.TryParse(arg.Remove(0, ApplicationGuidArg.Length), out appGuid);
                    }
                    if (arg.StartsWith(PathArg))
                    {
                        exportPath = arg.Remove(0, PathArg.Length);
                    }
                }
            }

            // Each missing piece ends the command silently, with no error message: no GUID, no
            // primary project, no application object or no device.
            if (appGuid == Guid.Empty)
            {
                return;
            }

            var project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return;
            }

            var appObject =
                SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, appGuid).Object as IApplicationObject;

            if (appObject == null)
            {
                return;
            }
            
            // get device
            var deviceGuid = ((IOnlineApplicationObject)appObject).DeviceGuid;
            // The device is found through the application's DeviceGuid; the application is cast
            // directly to IOnlineApplicationObject, so a failed cast throws here instead of
            // returning.
            var devObject = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, deviceGuid).Object as IDeviceObject;
            if (devObject == null)
            {
                return;
            }

            // The device's program image type picks the export route.
            switch (CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(devObject))
            {
                case CTProgramImageType.DriveUserProgram:
                    // Without a path the user picks the file; the dialog filter is "Boot
                    // application files|*.app", or "HW V2 Boot application files|*.hwv2app" for a
                    // revision 2 device.
                    if (string.IsNullOrEmpty(exportPath))
                    {
                        string filename;
                        string filter = "Boot application files";
                        string extention;

                        if (IsHWV2Device(devObject))
                        {
                            filter = "HW V2 " + filter;
                            extention = HWV2AppExt;
                        }
                        else
                        {
                            extention = AppFileExt;
                        }

                        if (PromptForFile(out filename, string.Format("{0}|*{1}", filter, extention)))
                        {
                            // Runs only when the dialog was confirmed; cancelling exports nothing.
                            DupExeCodeGenerator.Singleton.CreateBootApplication(devObject, appObject, filename);
                        }
                    }
                    else
                    {
                        // A supplied path keeps its name but gets the extension that matches the
                        // device's hardware revision.
                        exportPath = VerifiedPathForDevice(exportPath, devObject);
                        DupExeCodeGenerator.Singleton.CreateBootApplication(devObject, appObject, exportPath);
                    }
                    break;
                case CTProgramImageType.NextGenApplicationsModule:
                    // A logged-in application uses the host's own command; otherwise the files are
                    // produced locally from the project.
                    if (IsLoggedIn(appGuid))
                    {
                        originalCommand.ExecuteBatch(arguments);
                    }
                    else
                    {
                        //the device is not connected to the pc so the command can not be executed as normal
                        HandleMciOfflineBootApplication(devObject, (IOnlineApplicationObject)appObject, exportPath);
                    }
                    break;
                default:
                    // Any other image type is left entirely to the host command with the same
                    // arguments.
                    originalCommand.ExecuteBatch(arguments);
                    break;
            }
        }

        /// <summary>
        /// Returns false both when the online manager has no application for the GUID and when the
        /// application exists but is not logged in.
        /// </summary>
        private static bool IsLoggedIn(Guid appGuid)
        {
            var onlineApp = SystemInstances.OnlineMgr.GetApplication(appGuid);

            return onlineApp != null && onlineApp.IsLoggedIn;
        }

        /// <summary>
        /// Cleans the build before checking readiness, then writes the boot file only when
        /// ApplicationReadyForFileCreation returns true; a false result ends silently.
        /// </summary>
        private static void HandleMciOfflineBootApplication(IDeviceObject devObject,IOnlineApplicationObject appObject, string path)
        {
            if (appObject == null)
            {
                throw new ArgumentNullException("appObject");
            }

            //Clean the build
            BuildHelper.Clean(appObject.ApplicationGuid);
            
            //but first...
            if (ApplicationReadyForFileCreation(appObject))
            {
                SaveBootApplication(devObject,appObject.ApplicationGuid, path);
            }
        }

        // returns true if the application can now be downloaded
        private static bool ApplicationReadyForFileCreation(IOnlineApplicationObject appObject)
        {
            // No compile context means the application has not been compiled, so code is generated
            // without asking, and a failed generation stops the export.
            if (LanguageModelManager.GetCompileContext(appObject.ApplicationGuid) == null) //First compile
            {
                //The application has never been compiled, so compile it now!
                if (LanguageModelManager.GenerateCode(appObject.ApplicationGuid, false, false) == false)
                {
                    return false;
                }
            }
            else // Recompile??
            {
                bool isUpToDate;
                // Only the return value of IsUpToDate decides this branch; the out value
                // isUpToDate is not read afterwards.
                if (LanguageModelManager.IsUpToDate(appObject.ApplicationGuid, out isUpToDate) == false)
                {
                    // Defaults to Yes, so when no reference context is available the code is
                    // regenerated without a prompt.
                    var result = PromptResult.Yes;

                    // only prompt if it is online
                    if (LanguageModelManager.GetReferenceContextIfAvailable(appObject.ApplicationGuid) != null)
                    { 
                        result = MessageService.Prompt(Resources.QueryGenerateCode, 
                            PromptChoice.YesNoCancel, PromptResult.Yes, "PromptQueryGenerateCode");
                    }

                    // Cancel aborts. Yes regenerates the code and updates the download context. No
                    // keeps the existing compiled code and still returns true.
                    if (result ==PromptResult.Cancel)
                    {
                        return false;
                    }

                    if (result == PromptResult.Yes)
                    {
                        if (LanguageModelManager.GenerateCode(appObject.ApplicationGuid, false, false) == false)
                        {
                            return false;
                        }
                        LanguageModelManager.UpdateDownloadContext(appObject.ApplicationGuid);
                    }

                    //If no is selected then just use what is already there.
                }
            }

            return true;
        }

        /// <summary>
        /// Example: "C:\out\boot.app" for a revision 2 device becomes "C:\out\boot.hwv2app", and
        /// "boot.hwv2app" for any other device becomes "boot.app"; other extensions, and
        /// differently cased ones since the comparison is exact, pass through unchanged.
        /// </summary>
        private static string VerifiedPathForDevice(string originalFileName, IDeviceObject device)
        {
            var newFileName = originalFileName;
            var fileExtension = Path.GetExtension(originalFileName);

            var deviceIsHWV2 = IsHWV2Device(device);

            if (fileExtension == AppFileExt && deviceIsHWV2)
            {
                newFileName = Path.ChangeExtension(originalFileName, HWV2AppExt);
            }
            else if (fileExtension == HWV2AppExt && !deviceIsHWV2)
            {
                newFileName = Path.ChangeExtension(originalFileName, AppFileExt);
            }

            return newFileName;
        }

        /// <summary>
        /// Returns false when the device identification cannot be resolved, so an unresolved device
        /// is treated as not revision 2.
        /// </summary>
        private static bool IsHWV2Device(IDeviceObject device)
        {
            CTProgramImageType deviceType;
            IDeviceDescription description;
            var deviceIdentification = DeviceHelper.GetCTDeviceIdentification(device.DeviceIdentification, out deviceType, out description, false);
            
            if (deviceIdentification == null)
            {
                return false;
            }

            return deviceIdentification.HardwareRevision == 2;
        }

        /// <summary>
        /// The .uba or .hwv2uba file is the final target, but the download image itself is streamed
        /// into Application.app in that file's folder; both it and Application.crc must exist there
        /// afterwards before the final file is built.
        /// </summary>
        private static void SaveBootApplication(IDeviceObject devObject, Guid applicationGuid, string path = "")
        {
            bool finished = false;
            var applicationToDownload = SystemInstances.OnlineMgr.GetApplication(applicationGuid);
            string fileName;

            // An empty path asks the user, and a cancelled dialog returns with no message.
            if (string.IsNullOrEmpty(path))
            {
                var filter = "User boot application|*.uba";

                if (IsHWV2Device(devObject))
                {
                    filter = "User boot application|*.hwv2uba";
                }

                if (!PromptForFile(out fileName, filter))
                {
                    return;
                }
            }
            else
            {
                fileName = path;
            }
            
            try
            {
                var fi = new FileInfo(fileName);

                if (fi.Directory == null)
                {
                    return;
                }

                // Setting LastFolderSelected to the chosen folder moves LastApplicationPath and
                // LastApplicationCrCPath there too, and the writes and checks below rely on that.
                LastFolderSelected = fi.Directory.FullName;
                // FileMode.Create truncates any Application.app already in the folder.
                using (var fs = new FileStream(LastApplicationPath, FileMode.Create))
                //Create an instance of the binary writer.
                using (var oBinaryWriter = new BinaryWriter(fs))
                {
                    // The online application writes its download image through the binary writer.
                    applicationToDownload.StreamDownloadCommand(oBinaryWriter);

                    //flush the binary writer.
                    oBinaryWriter.Flush();
                    oBinaryWriter.BaseStream.Flush();

                    //close the binary stream.
                    fs.Close();
                }
                // Set only when streaming completed without an exception.
                finished = true;
            }
            catch (CancelledByUserException)
            {
                // simply do nothing
            }
            catch (OperationCanceledException)
            {
                // the 3S classes may throw a cancelledbyuser or one of these.
            }
            catch (OnlineManagerException ex)
            {
                // Errors are reported through the message service with distinct keys, so online
                // manager failures can be told apart from other failures.
                SystemInstances.MessageService.Error(ex.Message, "ErrorCreateBootApp01");
            }
            catch (Exception ex)
            {
                SystemInstances.MessageService.Error(ex.Message, "ErrorCreateBootApp02");
            }

            // These repeat LastApplicationPath and LastApplicationCrCPath; a file left in the same
            // folder by an earlier run also satisfies the check.
            var appfiletest = File.Exists(Path.Combine(LastFolderSelected, AppFileNameWithExt));
            var crcfiletest = File.Exists(Path.Combine(LastFolderSelected, CrCFileNameWithExt));

            // After a cancel or an error, finished is false, so the missing-files error below is
            // shown as well.
            if(finished && appfiletest && crcfiletest) 
            {
                ProcessStandardFiles(fileName);
            }
            else
            {
                SystemInstances.MessageService.Error("Expected application and crc file not found.", "ErrorCreateBootApp03");
            }
        }

        /// <summary>
        /// Each length is stored as the low three bytes of the 64-bit file length in host byte
        /// order, which covers up to 16,777,215 bytes; for example, a 1,000-byte CRC file gives E8
        /// 03 00 on a little-endian machine.
        /// </summary>
        private static void ProcessStandardFiles(string ubaPath)
        {
            var rawMerger = new ByteArrayMerger();

            using (var fs = new FileStream(LastApplicationCrCPath, FileMode.Open, FileAccess.Read))
            {
                rawMerger.Add(CrcLengthIdentifer, BitConverter.GetBytes(fs.Length).Take(3).ToArray());

                var raw = new byte[fs.Length];
                // The whole file is held in memory as one array, read in a single call with the
                // length cast to int.
                fs.Read(raw, 0, (int)fs.Length);

                rawMerger.Add(CrcDataIdentifer, raw);
            }

            using (var fs = new FileStream(LastApplicationPath, FileMode.Open, FileAccess.Read))
            {
                rawMerger.Add(ApplicationLengthIdentifer, BitConverter.GetBytes(fs.Length).Take(3).ToArray());

                var raw = new byte[fs.Length];
                fs.Read(raw, 0, (int)fs.Length);

                rawMerger.Add(ApplicationDataIdentifer, raw);
            }

            // CreateCustomFileFormat fetches each part by key, so the order of the adds here does
            // not fix the output layout.
            CreateCustomFileFormat(rawMerger, ubaPath);
        }

        /// <summary>
        /// The fixed fields added before the data total 16 bytes: three each for the transformed
        /// CRC length, the CRC file length, the application file length and the reserved field, and
        /// one each for command, flags, second flags and version. The transformed CRC, the raw CRC
        /// bytes and the raw application bytes are added after them in that order.
        /// </summary>
        private static void CreateCustomFileFormat(ByteArrayMerger rawMerger, string ubaPath)
        {
            // The reversed, XOR-masked copy is as long as the CRC data, so its length field equals
            // the CRC file length, and the raw CRC bytes are still added afterwards.
            var obfuscatedCrC = ObfuscateCrCData(rawMerger[CrcDataIdentifer]);
            
            var merger = new ByteArrayMerger();

            // Length fields pass through FlipBytesIfRequired, so on little-endian hosts they are
            // written most significant byte first; a 1,000-byte value goes from E8 03 00 to 00 03
            // E8.
            merger.Add("OBFUSCATE_HEADER_LENGTH",FlipBytesIfRequired(BitConverter.GetBytes(obfuscatedCrC.Length).Take(3)));
            merger.Add("COMMAND", new byte[] { 0x02 });
            merger.Add("CRC_FILE_LENGTH", FlipBytesIfRequired(rawMerger[CrcLengthIdentifer]));
            merger.Add("FLAGS", new byte[] { 0x00 }); 
            merger.Add("APP_FILE_LENGTH", FlipBytesIfRequired(rawMerger[ApplicationLengthIdentifer]));
            merger.Add("FLAGS2", new byte[] { 0x00 }); 
            merger.Add("RESERVED", new byte[] {0x00, 0x00, 0x00});
            merger.Add("VERSION", new byte[] { 0x01 });
            
            merger.Add("OBFUSCATE_HEADER_DATA", obfuscatedCrC);
            merger.Add("CRC_FILE_BYTES", rawMerger[CrcDataIdentifer]);
            merger.Add("APP_FILE_BYTES", rawMerger[ApplicationDataIdentifer]);

            // FileMode.Create replaces an existing output file; a write error is reported with its
            // own key, and then no success message is posted.
            using (var fs = new FileStream(ubaPath, FileMode.Create))
            {
                try
                {
                    fs.Write(merger.Bytes, 0, merger.Length);
                    fs.Flush();
                    fs.Close();

                    // The success message names LastFolderSelected and is skipped when the running
                    // batch was started with a "codemap=" argument.
                    if (!IsCodeMapperBootApp())
                    {
                        MessageHelper.AddMessage(MessageHelper.BuildCategoryGuid,
                            string.Format(Resources.UbaFileSuccessMessage, LastFolderSelected), Severity.Information);
                    }
                }
                catch (Exception ex)
                {
                    SystemInstances.MessageService.Error(ex.Message, "ErrorCreateBootApp04");
                }
            }
        }

        private static bool IsCodeMapperBootApp()
        {
            // Looks up the arguments of the Create Boot Application batch that is currently
            // executing; when OperationManager is null, the chain yields null and the result is
            // false.
            var arguments = APEnvironment.OperationManager?.ExecutingBatchCommands
            .FirstOrDefault(bc => bc.Key == Guids.CommandGuids.Elrevia.CreateBootApplicationCommand).Value;

            if (arguments != null)
            {
                return arguments.Any(ba => ba.StartsWith("codemap="));
            }

            return false;
        }

        private static byte[] ObfuscateCrCData(IEnumerable<byte> crcBytes)
        {
            // ToArray copies the bytes, so the caller's CRC array stays unchanged by the reverse
            // and XOR below.
            var obfuscation = crcBytes.ToArray();

            Array.Reverse(obfuscation);

            var index = (byte) 0;

            for (var i = 0; i < obfuscation.Length; i++)
            {
                // Each byte is XORed with a running counter and the constant; reversed bytes 00 00
                // become ED FC, because the counter is 00 and then 11.
                obfuscation[i] = (byte)(obfuscation[i] ^ index ^ 0xED);

                // The byte counter steps 00, 11, 22 up to FF, then wraps to 10 on the seventeenth
                // byte.
                index +=  (byte)0x11;
            }

            return obfuscation;
        }

        /// <summary>
        /// Reverses a copy of the bytes on little-endian hosts and returns the copy unchanged on
        /// big-endian ones.
        /// </summary>
        private static byte[] FlipBytesIfRequired(IEnumerable<byte> bytes)
        {
            var byteArray = bytes.ToArray();

            if (!BitConverter.IsLittleEndian)
            {
                return byteArray;
            }

            Array.Reverse(byteArray);

            return byteArray;
        }

        /// <summary>
        /// Opens the save file box and returns true of the save file is confirmed
        /// false if cancelled
        /// </summary>
        /// <param name="filename">Resulting file name and path</param>
        /// <returns>false if cancelled</returns>
        private static bool PromptForFile(out string filename, string filter)
        {
            // Passing null as the starting path makes the other overload use LastFolderSelected.
            return PromptForFile(out filename, null, filter);
        }

        /// <summary>
        /// Opens the save file box and returns true of the save file is confirmed
        /// false if cancelled
        /// </summary>
        /// <param name="filename">Resulting file name and path</param>
        /// <param name="startingPath">The working directory when the dialog is displayed</param>
        /// <returns>false if cancelled</returns>
        private static bool PromptForFile(out string filename, string startingPath, string filter)
        {
            filename = null;
                        
            //***Ensure Primary project set.***
            if (_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                // Without a primary project no dialog is shown, and filename stays null.
                return false;
            }

            if (string.IsNullOrEmpty(startingPath))
            {
                startingPath = LastFolderSelected;
            }

            // The dialog proposes "Application" as the name, and DefaultExt is .app whatever
            // filter is passed.
            var fileDialog = new System.Windows.Forms.SaveFileDialog
            {
                DefaultExt = AppFileExt,    
                InitialDirectory = startingPath,
                Filter = filter,
                FileName = AppFileName,
                OverwritePrompt = true
            };

            // The dialog is owned by the main frame window; only OK counts as confirmation, and it
            // also updates LastFolderSelected.
            if (fileDialog.ShowDialog(SystemInstances.FrameForm) == System.Windows.Forms.DialogResult.OK)
            {
                //Remember the last folder used.
                LastFolderSelected = Path.GetDirectoryName(fileDialog.FileName);
                filename = fileDialog.FileName;
                return true;
            }

            return false;
        }

        #endregion
    }
}
