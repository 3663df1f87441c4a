/*
 * Builds a downloadable boot application image for a drive device from an application object and
 * writes it to a file. CreateBootApplication checks the project, device version and target image
 * object, writes the drive proxy runtime bytes, then calls GetExecutableCode. GetExecutableCode
 * compiles the application and lays out the compiled code chunks by offset in a separate stream,
 * followed by an external-function table, and finally writes a header over the space reserved at
 * position 0. The caller then adds fast-access parameters, project information strings, custom
 * menus and optional source code to the image, validates it and writes it out. Results are stored
 * per device guid in a static dictionary that is cleared whenever the primary project switches.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming.DriveServiceProxy;
    using FenveZa.ElreVia.Plugins.Common;
    using FenveZa.Elrevia.Plugins.CustomMenus;
    using FenveZa.Elrevia.Plugins.Image;
    // using FenveZa.Elrevia.Plugins.OfflineCyclicData; (not in the repository; nothing of it is used)
    using FenveZa.MachineControlStudio.Common.ElreviaTypes;
    using FenveZa.MachineControlStudio.Common.Guids;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Messages;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.Core.LanguageModel;
    using Prt = FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties.Resources;
    using Strings = FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.AddObject.Strings;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming.SourceCodeTransfer;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.Core.Device;
    using _3S.ElreVia.Core.TargetSettings;
    using _3S.ElreVia.POUObject;
    using _3S.ElreVia.ProjectInfoObject;
    using _3S.ElreVia.TaskConfig;

    /// <summary>
    /// Boot application code generator.
    /// </summary>
    [TypeGuid("{2D439828-FCE1-40c1-8D7B-11AA54B24DE3}")]
    [SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.IDupExeCodeGenerator")]
    public class DupExeCodeGenerator : IDupExeCodeGenerator, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Minimum supported dat.rt file version (this refers to the version of the interpreter and dupclient that is bundled into a project)
        /// </summary>
        private static readonly Version MinimumSupportedVersion = new Version(Prt.MinimumSupportedVersion);
        
        /// <summary>
        /// Singleton instance.
        /// </summary>
        private static IDupExeCodeGenerator _singleton;

        /// <summary>
        /// Flag to say the event handler for clearing the generation cache is assigned
        /// </summary>
        private static bool _clearEventHandlerAdded;

        /// <summary>
        /// Results dictionary
        /// </summary>
        private static Dictionary<Guid, IDupExeCodeInfo> _codeGenerationResults = new Dictionary<Guid, IDupExeCodeInfo>();

        /// <summary>
        /// Compiled code chunks, ordered by offset
        /// </summary>
        private readonly List<ICompiledCode> _compc = new List<ICompiledCode>();

        /// <summary>
        /// Whether or not to include the Source code
        /// </summary>
        private bool _bIncludeSource;

        /// <summary>
        /// Default constructor that sets static singleton object pointer.
        /// </summary>
        public DupExeCodeGenerator()
        {
            // Only one instance may be constructed. A second construction throws, so callers must
            // go through the Singleton property, whose getter runs this constructor only while
            // _singleton is still null.
            if (_singleton != null)
            {
                throw new InvalidOperationException("Instance already created, please use static singleton property");
            }

            // Storing the instance through the private setter is what makes every later Singleton
            // read return this same object instead of constructing another.
            Singleton = this;
        }

        /// <summary>
        /// Boot app creation event.
        /// </summary>
        private event EventHandler BootAppCreated;

        /// <summary>
        /// Boot app creation event.
        /// </summary>
        public event EventHandler BootApplicationCreated
        {
            add
            {
                // Adding and removing handlers on the private delegate is serialized by locking on
                // the instance. CreateBootApplication copies the delegate into a local before
                // invoking it.
                lock (this)
                {
                    this.BootAppCreated += value;
                }
            }

            remove
            {
                lock (this)
                {
                    this.BootAppCreated -= value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the static instance of the code generator (singleton).
        /// </summary>
        public static IDupExeCodeGenerator Singleton
        {
            get
            {
                // The project-switch handler is attached lazily on the first read of Singleton
                // rather than in the constructor. The IProjects system instance must therefore
                // exist by then, and the static flag stops later reads from attaching the handler
                // a second time.
                if (!_clearEventHandlerAdded)
                {
                    CoreHelper.GetSystemInstance<IProjects>().AfterPrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(Projects_AfterPrimaryProjectSwitched);
                    _clearEventHandlerAdded = true;
                }

                // On the first read no instance exists yet, so the constructor runs, registers
                // itself through the setter, and that new object is returned; later reads return
                // the stored instance.
                return _singleton ?? new DupExeCodeGenerator();
            }

            private set
            {
                _singleton = value;
            }
        }

        #region IDupExeCodeGenerator Interface Methods
        /// <summary>
        /// Create a downloadable boot application from all instances of DUPApplicationObject.
        /// </summary>
        /// <param name="devObject">Device Object</param>
        /// <param name="applicationObject">Application Object</param>
        /// <returns>String path to an applications file, if created</returns>
        public string CreateBootApplication(IDeviceObject devObject, IApplicationObject applicationObject)
        {
            // This overload derives the output path from the saved primary project file. A project
            // without a path returns null without building anything.
            if (string.IsNullOrEmpty(CoreHelper.GetSystemInstance<IProjects>().PrimaryProject.Path))
            {
                return null;
            }

            // Only the last occurrence of the project name in the path is replaced by the device
            // name. For example, a path ending in "Line\Line.project" for device "Drive1" becomes
            // "Line\Drive1.project", and the extension is swapped below.
            string projectName = Path.GetFileNameWithoutExtension(CoreHelper.GetSystemInstance<IProjects>().PrimaryProject.Path);
            string bootApplicationFilename = this.ReplaceLastInstance(CoreHelper.GetSystemInstance<IProjects>().PrimaryProject.Path, projectName, devObject.MetaObject.Name);
            
            string extension;

            // The file extension depends on the device kind: the V2 resource extension is used
            // when IsGT8HwV2Device reports true, and the standard boot application extension is
            // used otherwise.
            if (DeviceHelper.DupCompatibilityHelper.IsGT8HwV2Device(devObject))
            {
                extension = Prt.BootApplicationV2FileExtension;
            }
            else
            {
                extension = Prt.BootApplicationFileExtension;
            }

            // The actual build is delegated to the three-argument overload, so this overload
            // returns whatever that one returns: the path on success or null on failure.
            return this.CreateBootApplication(
                                        devObject, 
                                        applicationObject, 
                                        Path.ChangeExtension(bootApplicationFilename, extension));
        }

        /// <summary>
        /// Create a downloadable boot application in memory.
        /// </summary>
        /// <param name="devObject">Device Object</param>
        /// <param name="applicationObject">Application Object</param>
        /// <param name="stFileName">The output file name</param>
        /// <returns>String path to an applications file, if created</returns>
        public string CreateBootApplication(IDeviceObject devObject, IApplicationObject applicationObject, string stFileName)
        {
            // Both arguments are checked before any editors are saved or files deleted, so a null
            // argument has no side effects.
            if (devObject == null)
            {
                throw new ArgumentNullException("devObject");
            }

            if (applicationObject == null)
            {
                throw new ArgumentNullException("applicationObject");
            }

            // main components of boot application
            int dataOffset = 0;
            // dupResult collects sizes, POU names and the success flag. It is stored for the
            // device in the finally block whether or not the build succeeds, which is how
            // GetLastCodeGenerationResult sees failed builds too.
            DupExeCodeInfo dupResult = new DupExeCodeInfo();
            IMessageCategory messageCategoryCompiler;
            // bFailed is set only by the main catch block. It decides whether the output file is
            // deleted and whether null is returned.
            bool bFailed = false;
            IImageObject targetImage;
            GT8DriveProperty driveProperty;

            // Quick Save needed here to ensure the latest AXL files are in the Editor cache
            foreach (IEditor editor in CoreHelper.GetSystemInstance<IEditorManager>().GetEditors())
            {
                // Every editor the editor manager returns is saved before the checks below. This
                // side effect therefore happens even when the method goes on to return null for a
                // missing project or an old device.
                editor.Save(true);
            }

            // With no primary project the method returns null without writing any message.
            if (CoreHelper.GetSystemInstance<IProjects>().PrimaryProject == null)
            {
                return null;
            }

            // The device version string is parsed with System.Version and compared field by field
            // with the minimum from resources. A lower version reports an error and returns null
            // before any file is touched. A string that Version cannot parse throws straight out
            // of this method, because this check sits outside the main try.
            if (new Version(devObject.DeviceIdentification.Version) < MinimumSupportedVersion)
            {
                ShowMessage(string.Format(CultureInfo.CurrentCulture, Prt.DeviceTooOld, MinimumSupportedVersion), Severity.Error);
                return null;
            }

            // Any existing file at the output path is deleted up front, so a build that fails
            // later does not leave an older image at that path.
            if (File.Exists(stFileName))
            {
                    File.Delete(stFileName);
            }

            // The compiler message category is cleared so the message pane shows only this build's
            // output. When the category cannot be created, clearing is skipped, and ShowMessage
            // then drops every message silently.
            messageCategoryCompiler = CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Elrevia.CompilerMessageCategory);

            if (messageCategoryCompiler != null)
            {
                CoreHelper.GetSystemInstance<IMessageStorage>().ClearMessages(messageCategoryCompiler);
            }

            // A missing image component throws InvalidOperationException. It is not caught here,
            // because the main try has not started yet.
            targetImage = ComponentManager.Singleton.CreateInstance<IImageObject>(ObjectGuids.Mcs.DriveImageObect);
            if (targetImage == null)
            {
                throw new InvalidOperationException("Unable to create a target image object");
            }

            try
            {
                // The program ID comes from the device interpreter. Only an XmlException is
                // handled, by falling back to a fixed constant; any other exception propagates to
                // the caller.
                targetImage.ProgramID = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().ProgramID(devObject);
            }
            catch (XmlException)
            {
                targetImage.ProgramID = 0x00F33030;
            }
            
            // The drive property is optional. Without it the image is unprotected and source code
            // is never included, because _bIncludeSource also requires this property.
            driveProperty = devObject.MetaObject.GetProperty(GT8DriveProperty.TypeGuid) as GT8DriveProperty;
            #region Set Protection

            if (driveProperty == null)
            {
                targetImage.ImageFlags = ImageFlags.NoProtection;
            }
            else
            {
                // Protection is enabled only when the drive property exists and its
                // DupProtectionEnabled flag is set.
                targetImage.ImageFlags = driveProperty.DupProtectionEnabled ? 
                    ImageFlags.Protected : 
                    ImageFlags.NoProtection;
            }
            #endregion         
          
            // Now that we've done everything error prone, actually buidl the application
            ShowMessage(Prt.CreatingBootApplication, Severity.Text);

            // The program section of the image is assembled in memory: proxy runtime bytes first,
            // then the executable block. The finally block closes both the writer and the stream
            // on every path.
            MemoryStream bootApplicationMemoryStream = new MemoryStream();
            BinaryWriter binwriter = new BinaryWriter(bootApplicationMemoryStream);

            // Main Try-Catch-Finally for BootApplication Generation

            try
            {
                DriveProxyManager dpm = new DriveProxyManager();
                DriveProxyInfo driveProxyInfo = dpm.GetProxyInfo(devObject);

                // A missing proxy or missing proxy data is reported to the user and then thrown as
                // DupExeCodeGenException. The main catch turns this into a failed build with the
                // file deleted and null returned.
                if (driveProxyInfo == null || driveProxyInfo.ProxyData == null)
                {
                    ShowMessage("Unable to create the image to download due to a drive service problem. Was the device created in a later version of Machine Control Studio? Please download the latest version.", Severity.Error);
                    throw new DupExeCodeGenException("A drive service could not be found - was the device created in a later version of Machine Control Studio?");
                }

                // RuntimeSize is the raw proxy length, measured before the alignment padding below
                // is added.
                dupResult.RuntimeSize = driveProxyInfo.ProxyData.Length;

                // Data Offset
                dataOffset = driveProxyInfo.ProxyData.Length + targetImage.ImageHeaderSize;
                // dataOffset, set just above as proxy length plus image header size, is the base
                // later added to the task entry offsets to find them inside the final image bytes.
                // With a 1000-byte proxy, for example, dataOffset is 1000 plus the header size.
                binwriter.Write(driveProxyInfo.ProxyData);
                // The proxy bytes are padded with zeros to a 4-byte boundary. For example, a
                // stream length of 1001 gets 3 zero bytes and becomes 1004.
                PadStream(binwriter, 4);

                ShowMessage("Adding program executable", Severity.Text);

                string cyclicPouName;
                string freewheelingPouName;

                // The cyclic and freewheeling POU names are stored on dupResult before
                // GetExecutableCode runs, because that method reads them from the result to find
                // the POU objects and to set link-always on older compilers.
                GetTaskPouNames(applicationObject, out cyclicPouName, out freewheelingPouName);
                dupResult.CompiledPous = new List<KeyValuePair<string, int>>();
                dupResult.FreewheelingPouName = freewheelingPouName;
                dupResult.CyclicPouName = cyclicPouName;

                int errorCount, warningCount;
                _3SExeCodeHeader fileHeader;


                int executableCodeSize;

                // The executable block is built in its own stream because GetExecutableCode seeks
                // to position 0 to write its header. In the proxy stream that seek would overwrite
                // the proxy bytes instead of the reserved header space.
                using (MemoryStream execCodeBytes = new MemoryStream())
                using (BinaryWriter execCodeWriter = new BinaryWriter(execCodeBytes))
                {
                    // Get the executable code
                    int dataSize;
                    // Errors inside GetExecutableCode are caught there and counted in errorCount
                    // rather than thrown, so the build outcome is decided by the checks further
                    // down.
                    this.GetExecutableCode(applicationObject, execCodeWriter, out warningCount, out errorCount, out executableCodeSize, out dataSize, out fileHeader, dupResult);
                    dupResult.CodeSize = executableCodeSize;
                    dupResult.DataSize = dataSize;
                    execCodeWriter.Flush();
                    execCodeBytes.Flush();
                    // GetBuffer returns the stream's internal array, which can be longer than the
                    // data written. Only executableCodeSize bytes, which equal the length of the
                    // code stream, are copied.
                    binwriter.Write(execCodeBytes.GetBuffer(), 0, executableCodeSize);
                    execCodeWriter.Close();
                }

                // The executable block is padded to a 4-byte boundary before the program bytes are
                // handed to the image object.
                PadStream(binwriter, 4);

                // The summary takes Error severity when there are any errors, Warning when there
                // are only warnings, and Text otherwise.
                ShowMessage(
                    string.Format(
                        CultureInfo.CurrentCulture, 
                        Strings.DupExeCodeGenerator_BuildComplete, 
                        errorCount, 
                        warningCount), 
                    errorCount > 0 ? Severity.Error : warningCount > 0 ? Severity.Warning : Severity.Text);

                // Delivery Check to prevent bad application leaving Elrevia
                int resolution;
                // The clock interval check runs before the error count is checked. An invalid
                // interval therefore fails the build with its own message even when compilation
                // produced no errors.
                if (this.InvalidClockInterval(applicationObject, out resolution))
                {
                    string message = string.Format("The clock task must be in multiples of {0}ms.", resolution);
                    throw new DupExeCodeGenException(message);
                }

                // Errors counted by GetExecutableCode, including any exception it caught, fail the
                // build here, after the summary has already been shown.
                if (errorCount > 0)
                {
                    throw new DupExeCodeGenException("Build errors occurred");
                }

                ShowMessage(string.Format(CultureInfo.CurrentCulture, Strings.DupExeCodeGenerator_ExeCodeBytes, executableCodeSize), Severity.Text);

                // Setting Capacity equal to Length reallocates the internal buffer to exactly the
                // written size. This lets GetBuffer on the next line return the program bytes with
                // no trailing slack.
                bootApplicationMemoryStream.Capacity = (int)bootApplicationMemoryStream.Length;
                
                targetImage.Program = bootApplicationMemoryStream.GetBuffer();
                // The period is stored in 4-millisecond units, and the message multiplies by 4 to
                // show milliseconds. For example, a 20 ms cyclic task is stored as 5 and shown as
                // 20.
                targetImage.TimedTaskPeriod = (int)GetCyclicTaskInterval(applicationObject);

                ShowMessage(string.Format(CultureInfo.CurrentCulture, Strings.DupExeCodeGenerator_TimeTaskInterval, targetImage.TimedTaskPeriod * 4), Severity.Text);

                // Only the first fast-access parameter list found below the application is used.
                // An empty list adds nothing and writes no message.
                var parameterLists = new List<IFastAccessParameterListObject>(ProjectHelper.FindAllObjectsBelow<IFastAccessParameterListObject>(applicationObject));

                if (parameterLists.Count > 0)
                {
                    if (parameterLists[0].ParametersList.Count > 0)
                    {
                        ShowMessage(string.Format(CultureInfo.CurrentCulture, Strings.DupExeCodeGenerator_FastAccessParam, parameterLists[0].ParametersList.Count), Severity.Text);

                        // Creating, appending and adding a string with all fast access defined parameters to the messages Pane.
                        StringBuilder fastAccessMessageString = new StringBuilder();

                        foreach (IFastAccessParameterDefinition fastAccessParam in parameterLists[0].ParametersList)
                        {
                            if (fastAccessMessageString.Length != 0)
                            {
                                fastAccessMessageString.Append(", ");
                            }

                            // Each definition is added to the image and formatted with two-digit
                            // menu and three-digit parameter numbers. For example, menu 18 and
                            // parameter 11 become "M18.P011"; entries are joined by ", " and a tab
                            // is inserted in front before the list is shown.
                            fastAccessMessageString.AppendFormat("M{0:D2}.P{1:D3}", fastAccessParam.Menu, fastAccessParam.Parameter);
                            targetImage.AddFastAccessParameterDefinition(fastAccessParam);
                        }

                        fastAccessMessageString.Insert(0, "\t");

                        ShowMessage(fastAccessMessageString.ToString(), Severity.Text);
                    }
                }

                // This call can throw for project strings that exceed the device's length limit,
                // and the main catch treats that as a failed build.
                GetProjectInformationStrings(targetImage, applicationObject);

                #region RAM Allocation
                // The maximum image size comes from the target settings for this device
                // identification. A missing target settings object fails the build.
                ITargetSettings targetSettings = CoreHelper.GetSystemInstance<ITargetSettingsManager3>().Settings.GetTargetSettingsById(devObject.DeviceIdentification);

                if (targetSettings == null)
                {
                    throw new DupExeCodeGenException("Could not read the target settings.");
                }

                try
                {
                    // The setting is read through a fixed chain of section and subsection names.
                    // Any missing name or a value that cannot be cast to int ends in the catch
                    // below, which replaces the exception with a DupExeCodeGenException.
                    dupResult.MaximumImageSize = (int)targetSettings.Sections["memory-layout"].SubSections["areas"].SubSections["area_0"].Settings["maximal-area-size"].DefaultValue;
                    targetImage.MaximumImageSize = dupResult.MaximumImageSize;
                }
                catch (Exception)
                {
                    throw new DupExeCodeGenException("Couldn't read max size from device description");
                }
                #endregion

                // Get Source code
                byte[] imageData = null;
                // Custom menus are added before the source code and before the image is composed,
                // so their size is counted in the component sizes recorded below.
                this.AddCustomMenusToImage(targetImage, applicationObject, dupResult);

                // Source code is included only when the drive property exists and has
                // SourceCodeTransfer enabled. The value stays in the instance field after this
                // call.
                this._bIncludeSource = targetImage != null && driveProperty != null && driveProperty.SourceCodeTransfer;
                if (this._bIncludeSource)
                {
                    try
                    {
                        // When the exporter component is unavailable, source code is skipped
                        // without any message.
                        ISourceCodeExporter sceExport = ComponentManager.Singleton.CreateInstance<ISourceCodeExporter>(ObjectGuids.Mcs.SourceCodeExporter);
                        if (sceExport != null)
                        {
                            byte[] compressedData = sceExport.ExportActiveApplicationSourceCode();
                            targetImage.AddSourceCode(compressedData);
                            ShowMessage(string.Format(CultureInfo.CurrentCulture, Strings.DupExeCodeGenerator_AddSourcecodeMesage, targetImage.SourceCodeData.Length), Severity.Text);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed source export is shown as an error but does not fail the build;
                        // the image is produced without source code.
                        ShowMessage(string.Format(CultureInfo.CurrentCulture, Strings.DupExeCodeGenerator_AddSourcecodeFailed, ex.Message), Severity.Error);
                    }
                }

                // The component sizes are captured after every component has been added, so they
                // describe the image that is written.
                dupResult.ImageComponentSizes = targetImage.ComposedImageComponents;

                // Reading Image composes the final byte array from the program, the header, the
                // menus and the other added parts.
                imageData = targetImage.Image;

                // A header offset of zero means the task has no program, so no check is made.
                // Otherwise the offset, which is relative to the executable block, plus dataOffset
                // gives a position in the composed image. Two zero bytes there are treated as a
                // missing entry point and fail the build. For example, with dataOffset 1100 and an
                // offset of 96, bytes 1196 and 1197 are checked.
                if (fileHeader.OffsetToCyclicTaskPrg != 0)
                {
                    int assumedOffset = dataOffset + fileHeader.OffsetToCyclicTaskPrg;
                    if (imageData[assumedOffset] == 0x00 && imageData[assumedOffset + 1] == 0x00)
                    {
                        throw new DupExeCodeGenException(string.Format(Strings.DupExeCodeGenerator_CreateBootApplication_Failed, assumedOffset));
                    }
                }

                // The freewheeling task entry point gets the same two-zero-byte check as the
                // cyclic one.
                if (fileHeader.OffsetToFreewheelingTaskPrg != 0)
                {
                    int assumedOffset = dataOffset + fileHeader.OffsetToFreewheelingTaskPrg;
                    if (imageData[assumedOffset] == 0x00 && imageData[assumedOffset + 1] == 0x00)
                    {
                        throw new DupExeCodeGenException(string.Format(Strings.DupExeCodeGenerator_CreateBootApplication_Failed, assumedOffset));
                    }
                }

                // Write out to file
                using (FileStream bafile = new FileStream(stFileName, FileMode.Create))
                {
                    // The file is written before the size validation below. An oversized image is
                    // therefore created and then deleted again by the finally block once the size
                    // check throws.
                    if (imageData != null)
                    {
                        bafile.Write(imageData, 0, imageData.Length);
                        bafile.Close();
                    }
                }

                #region Validation 

                if (imageData != null)
                {
                    ShowMessage(string.Format(CultureInfo.CurrentCulture, Strings.CodeGen_ImageComplete, imageData.Length), Severity.Text);

                    // An image larger than the device's maximum area size fails the build, and the
                    // message gives both sizes.
                    if (imageData.Length > dupResult.MaximumImageSize)
                    {
                        throw new DupExeCodeGenException(string.Format(Strings.DupExeCodeGenerator_ImageTooLargeFormat, imageData.Length, dupResult.MaximumImageSize));
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The resource format gets " {1}" appended, so {0} is the file name and {1} the
                // exception message. Every exception from the try ends here and marks the build as
                // failed.
                ShowMessage(string.Format(CultureInfo.CurrentCulture, Prt.ErrorGeneratingFile + " {1}", stFileName, ex.Message), Severity.Error);
                bFailed = true;
            }
            finally
            {
                // The writer and the memory stream are closed on every path, including after a
                // failure.
                binwriter.Close();
                bootApplicationMemoryStream.Close();

                // On failure the partly written or oversized file is removed, and null becomes the
                // return value.
                if (bFailed)
                {
                    if (File.Exists(stFileName))
                    {
                        File.Delete(stFileName);
                    }

                    stFileName = null;
                }

                // The result is stored or overwritten under the device object's guid, so only the
                // most recent build for each device is kept.
                dupResult.SuccessfulBuild = !bFailed;

                if (_codeGenerationResults.ContainsKey(devObject.MetaObject.ObjectGuid))
                {
                    _codeGenerationResults[devObject.MetaObject.ObjectGuid] = dupResult;
                }
                else
                {
                    _codeGenerationResults.Add(devObject.MetaObject.ObjectGuid, dupResult);
                }
            }

            // Raised on successful generation as well as on failure.
            EventHandler handler = this.BootAppCreated;
            // Handlers receive empty EventArgs, so the outcome has to be read through
            // GetLastCodeGenerationResult or the returned path.
            if (handler != null)
            {
                handler(this, new EventArgs());
            }

            // Only a DupApplicationObject gets its built-or-rebuilt event raised; other
            // application types skip this step.
            if (applicationObject is DupApplicationObject)
            {
                (applicationObject as DupApplicationObject).RaiseApplicationBuiltOrRebuiltEvent();
            }

            // The return value is the output path on success, or null once the finally block has
            // cleared it after a failure.
            return stFileName;
        }

        /// <summary>
        /// Used to create a new filename folder that does not end in .project which is not valid for elrevia to open
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        /// <param name="find">The find.</param>
        /// <param name="replace">The replace.</param>
        /// <returns>The new filename</returns>
        private string ReplaceLastInstance(string fullPath, string find, string replace)
        {
            // LastIndexOf with a plain string argument uses a culture-sensitive comparison. When
            // the text is not found, the path is returned unchanged.
            int location = fullPath.LastIndexOf(find);

            if (location == -1) 
            {
                return fullPath;
            }

            // Only the last occurrence is replaced. For example, "A\Proj\Proj.project" with find
            // "Proj" and replace "Dev" gives "A\Proj\Dev.project", leaving the folder name intact.
            return fullPath.Remove(location, find.Length).Insert(location, replace);
        }

        /// <summary>
        /// Invalids the clock interval by ensuring its multiple of system resolution 
        /// (i.e not mutiples of 1ms= 250 scans ) and it can only be exactly divided if its a mutiple of system resolution
        /// </summary>
        /// <param name="applicationObject">use application object</param>
        /// <param name="resolution">Will be Set to the expected resolution</param>
        /// <returns>true if the interval is invalid</returns>
        private bool InvalidClockInterval(IApplicationObject applicationObject, out int resolution)
        {
            // resolution starts at 0 and is overwritten only when the clock task's resolution
            // definition parses, so the error text built by the caller shows 0 ms when it does not
            // parse.
            resolution = 0;
            // Only the first task of kind Clock is checked. Without a clock task the interval
            // counts as valid.
            var timertask = ProjectHelper.FindAllObjectsBelow<ICTTaskObject>(applicationObject).FirstOrDefault(t => t.CTTaskDefinition.CTKindOfTask == CTKindOfTask.Clock);

            if (timertask != null)
            {
                try
                {
                    IecTimeInterval mintimeInterval = null;
                    if (IecTimeInterval.TryParse(timertask.CTTaskDefinition.IntervalDefinition.Resolution, out mintimeInterval))
                    {
                        resolution = mintimeInterval.Milliseconds;

                        IecTimeInterval timeInterval = null;
                        // The interval is valid only when it parses and its milliseconds are an
                        // exact multiple of the resolution. For example, with a 4 ms resolution,
                        // 12 ms is valid and 10 ms is invalid because 10 % 4 is 2.
                        if (IecTimeInterval.TryParse(timertask.Interval, out timeInterval) && timeInterval.Milliseconds % resolution == 0)
                        {
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception while reading the clock task definition is shown as an error,
                    // and the interval is then reported as invalid.
                    ShowMessage("An error with the Clock task has been detected " + e.Message + ". Please remove and re-add the task to resolve the error.", Severity.Error);
                }

                // Reached when either parse fails, the modulo check fails, or an exception was
                // caught; each of these reports the interval as invalid.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Add customer menus to image
        /// </summary>
        /// <param name="targetImage">The target image.</param>
        /// <param name="applicationObject">The application object.</param>
        /// <param name="result">The result.</param>
        private void AddCustomMenusToImage(IImageObject targetImage, IApplicationObject applicationObject, DupExeCodeInfo result)
        {
            // Only the first custom menu collections object below the application is used. Within
            // it, every collection and every menu is visited.
            var customMenuCollectionsList = new List<ICustomMenuCollections>(ProjectHelper.FindAllObjectsBelow<ICustomMenuCollections>(applicationObject));

            if (customMenuCollectionsList.Count > 0)
            {
                try
                {
                    foreach (var customMenuCollection in customMenuCollectionsList[0].MenuCollectionsList)
                    {
                        var supportedModes = new List<ushort>();

                        foreach (var customMenu in customMenuCollection.MenusList)
                        {
                            supportedModes.Clear();

                            // Each enabled mode flag adds a fixed code to supportedModes: 1
                            // OpenLoop, 2 RFC_A, 3 RFC_S, 4 Regen. For example, OpenLoop plus
                            // Regen gives [1, 4].
                            if (customMenu.OpenLoop)
                            {
                                supportedModes.Add(1);
                            }

                            if (customMenu.RFC_A)
                            {
                                supportedModes.Add(2);
                            }

                            if (customMenu.RFC_S)
                            {
                                supportedModes.Add(3);
                            }

                            if (customMenu.Regen)
                            {
                                supportedModes.Add(4);
                            }

                            // A menu is created in the image only when it has parameters. Menus
                            // without parameters are skipped without any message.
                            if (customMenu.ParametersList.Count > 0)
                            {
                                ShowMessage(string.Format(CultureInfo.CurrentCulture, Strings.DupExeCodeGenerator_AddingCustomParamText, customMenu.ParametersList.Count), Severity.Text);

                                var menuObject = targetImage.NewCustomMenu(customMenu.MenuNumber, MenuType.CustomRecord, MenuSubType.Custom, supportedModes);
                                foreach (var param in customMenu.ParametersList)
                                {
                                    if (menuObject != null)
                                    {
                                        RAMGroup dataType;
                                        // Signed and unsigned variants map to the same RAM group,
                                        // and signedness is carried separately through the Signed
                                        // property below. Any other data type maps to
                                        // RAMGroup.None.
                                        switch (param.Value.DataType)
                                        {
                                            case DataTypeOptions.Bit:
                                                dataType = RAMGroup.Bit;
                                                break;

                                            case DataTypeOptions.Byte:
                                            case DataTypeOptions.UByte:
                                                dataType = RAMGroup.Byte;
                                                break;

                                            case DataTypeOptions.Word:
                                            case DataTypeOptions.UWord:
                                                dataType = RAMGroup.Word;
                                                break;

                                            case DataTypeOptions.DWord:
                                            case DataTypeOptions.UDWord:
                                                dataType = RAMGroup.DWord;
                                                break;

                                            default:
                                                dataType = RAMGroup.None;
                                                break;
                                        }

                                        RAMType parameterType;
                                        // RAM and FLASH storage map to their RAMType values, and
                                        // any other storage option maps to RAMType.None.
                                        switch (param.Value.StorageType)
                                        {
                                            case StorageTypeOptions.RAM:
                                                parameterType = RAMType.RAM;
                                                break;

                                            case StorageTypeOptions.FLASH:
                                                parameterType = RAMType.Flash;
                                                break;

                                            default:
                                                parameterType = RAMType.None;
                                                break;
                                        }

                                        IParameterObject newParameter = menuObject.NewParameter(param.Value.ParameterNumber, dataType, parameterType);

                                        newParameter.Signed = param.Value.IsSigned;
                                        // Max, Min and Default are passed as strings produced by
                                        // each value's ToString.
                                        newParameter.Max = param.Value.MaxValue.ToString();
                                        newParameter.Min = param.Value.MinValue.ToString();

                                        // This means can default will no longer work
                                        if (newParameter.Type == RAMType.None)
                                        {   
                                            // When the created parameter's Type reads back as
                                            // None, the default is forced to "0" instead of the
                                            // configured default value.
                                            newParameter.Default = "0";
                                        }
                                        else
                                        {
                                            newParameter.Default = param.Value.DefaultValue.ToString();
                                        }

                                        // Unit and DisplayFormat are passed to the image object as
                                        // the integer values of their enums.
                                        newParameter.Unit = (int)param.Value.Unit;
                                        newParameter.DecimalPlaces = param.Value.DecimalPlaces;
                                        newParameter.Caption = param.Value.Caption;
                                        newParameter.Help = param.Value.Help;
                                        newParameter.DisplayFormat = (int)param.Value.DisplayFormat;

                                        if (param.Value != null)
                                        {
                                            // When pseudo read-only is set, the parameter is also
                                            // made non-writable, so the two flags never both allow
                                            // writing.
                                            newParameter.PseudoReadOnly = param.Value.IsPseudoReadOnly;
                                            if (newParameter.PseudoReadOnly)
                                            {
                                                // if a parameter is set to psedo read only, then writable must also be false
                                                newParameter.Writable = false;
                                            }                                            
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch(Exception)
                {
                    throw;
                }
            }

            // Since we have modified targetImage then call GetImage in order to re-calculate the checksums.
            byte[] temp = targetImage.Image;
            // The custom menu size is read after the Image property has been evaluated, so it
            // reflects the menus added above. It is recorded even when there are no menu
            // collections at all.
            result.CustomMenuDataSize = targetImage.CustomMenuCodeSize;
        }

        /// <summary>
        /// Get the POU representing for Cyclic and Freewheeling Tasks
        /// </summary>
        /// <param name="applicationObject">Application Object</param>
        /// <param name="cyclicPouName">The Cyclic POU Name</param>
        /// <param name="freewheelingPouName">The Freewheeling POU Name</param>
        public static void GetTaskPouNames(IApplicationObject applicationObject, out string cyclicPouName, out string freewheelingPouName)
        {
            // This method is public and static so that the compiler-version handler can use it as
            // well as the build.
            if (applicationObject == null)
            {
                throw new ArgumentNullException("applicationObject");
            }

            // Both names default to empty strings when no task of that kind exists or the task has
            // no POUs.
            cyclicPouName = string.Empty;
            freewheelingPouName = string.Empty;

            var tasks = ProjectHelper.FindAllObjectsBelow<IDupTaskObject>(applicationObject);
            foreach (IDupTaskObject task in tasks)
            {
                // Only the first POU of each task is used. When several tasks share a kind, the
                // last one visited wins, and tasks of other kinds are ignored.
                switch (task.CTTaskDefinition.KindOfTask)
                {
                    case KindOfTask.Cyclic:
                        if (task.POUs != null && task.POUs.Count > 0)
                        {
                            cyclicPouName = task.POUs[0].Name;
                        }

                        break;
                    case KindOfTask.Freewheeling:
                        if (task.POUs != null && task.POUs.Count > 0)
                        {
                            freewheelingPouName = task.POUs[0].Name;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Is the Build Failed flag set?
        /// </summary>
        public bool BuildFailed { get; private set; }

        /// <summary>
        /// Gets the result of the last code generation for a device.
        /// </summary>
        /// <param name="deviceId">The device object guid.</param>
        /// <returns>The last result, or null if none is stored</returns>
        public IDupExeCodeInfo GetLastCodeGenerationResult(Guid deviceId)
        {
            // The dictionary is static, so results are shared across instances and survive until
            // the primary project switches.
            if (_codeGenerationResults.ContainsKey(deviceId))
            {
                return _codeGenerationResults[deviceId];
            }

            return null;
        }

        /// <summary>
        /// Pad the binary writer output stream with zeros to ensure pointer is aligned on a boundary
        /// </summary>
        /// <param name="writer">Binary stream</param>
        /// <param name="boundaryModulus">Byte boundary</param>
        /// <remarks>
        /// This is based on copydupappli code, which sets a code offset to 4 byte boundaries
        /// for code alignment purpose on the executing platform. Data padding is only 
        /// for cosmetic purpose, since there is no requirement to align it.
        /// </remarks>
        private static void PadStream(BinaryWriter writer, int boundaryModulus)
        {
            // Padding is based on the stream Length, not its position, so it assumes the writer is
            // positioned at the end of the stream.
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (boundaryModulus <= 0)
            {
                throw new ArgumentOutOfRangeException("boundaryModulus", Prt.ValueMustBeGreaterThanZero);
            }

            if (writer.BaseStream.Length % boundaryModulus != 0)
            {
                // The number of zero bytes is the distance to the next multiple of the modulus.
                // For example, length 10 with modulus 4 gets 2 zero bytes, and a length already on
                // a boundary gets none.
                writer.Write(new byte[boundaryModulus - (writer.BaseStream.Length % boundaryModulus)]);
            }
        }

        /// <summary>
        /// Method returns the Cyclic Task interval.
        /// </summary>
        /// <param name="applicationObject">Application Object</param>
        /// <returns>Cyclic Task interval in units of the 4 millisecond base resolution, and 0 if no cyclic task is defined.</returns>
        private static uint GetCyclicTaskInterval(IApplicationObject applicationObject)
        {
            uint cyclicTaskInterval = 0;
            // Only the first cyclic task is used, because each of the paths inside the if ends the
            // loop.
            var tasks = ProjectHelper.FindAllObjectsBelow<IDupTaskObject>(applicationObject);
            foreach (IDupTaskObject task in tasks)
            {
                if (task.CTTaskDefinition.KindOfTask == KindOfTask.Cyclic)
                {
                    IecTimeInterval interval;
                    if (!IecTimeInterval.TryParse(task.Interval, out interval))
                    {
                        // An interval that cannot be parsed shows a warning and leaves the result
                        // at 0.
                        ShowMessage(string.Format(CultureInfo.CurrentCulture, Strings.CodeGen_ClockIntervalInvalid, task.Interval), Severity.Warning);
                        break;
                    }

                    // The interval is converted into a count of 4 ms base units. For example, a 20
                    // ms interval gives 5.
                    long timetaskIntervalus = (long)interval.IntervalFromBase(0.004M /* Resolution of base device - always 4 milliseconds */);

                    // We only allow the Interval to be 32-bit. Discard any values which are higher
                    if (timetaskIntervalus > uint.MaxValue)
                    {
                        // A count above uint.MaxValue leaves the result at 0 instead of storing a
                        // truncated value.
                        break;
                    }

                    cyclicTaskInterval = (uint)timetaskIntervalus;
                    break;
                }
            }

            return cyclicTaskInterval;
        }

        /// <summary>
        /// Get the ProjectInformation Objects Text
        /// </summary>
        /// <param name="imageObject">The Image Object</param>
        /// <param name="applicationObject">The application Object</param>
        private static void GetProjectInformationStrings(IImageObject imageObject, IApplicationObject applicationObject)
        {
            if (imageObject == null)
            {
                throw new ArgumentNullException("imageObject");
            }

            if (applicationObject == null)
            {
                throw new ArgumentNullException("applicationObject");
            }

            int hProject = applicationObject.MetaObject.ProjectHandle;
            // All project objects are scanned in order, and the first one that reads as an
            // IProjectInfoObject is used.
            Guid[] projObjs = CoreHelper.GetSystemInstance<IObjectManager>().GetAllObjects(hProject);
            IProjectInfoObject projInfoObject = null;
            foreach (Guid objId in projObjs)
            {
                var objectRead = CoreHelper.GetSystemInstance<IObjectManager>().GetObjectToRead(hProject, objId);
                if (objectRead != null && objectRead.Object is IProjectInfoObject)
                {
                    projInfoObject = objectRead.Object as IProjectInfoObject;
                    break;
                }
            }

            // Existing information strings are removed before anything is added, so repeated
            // builds on the same image object do not accumulate strings. On the early returns
            // below, the image is left with no strings at all.
            imageObject.RemoveAllProgramInformationStrings();

            if (projInfoObject == null)
            {
                return; // unlikely to happen since it is an Offline tool where Elrevia takes care of adding project info obj.
            }

            var project = CoreHelper.GetSystemInstance<IProjects>().PrimaryProject;
            if (project == null)
            {
                return;
            }

            Guid deviceGuid = ((IOnlineApplicationObject)applicationObject).DeviceGuid;
            // The device is found from the application's device guid in the primary project. A
            // missing device returns early without adding any strings.
            IDeviceObject devOjbect = CoreHelper.GetSystemInstance<IObjectManager>().GetObjectToRead(project.Handle, deviceGuid).Object as IDeviceObject;
            if (devOjbect == null)
            {
                return;
            }

            int maxLen;
            try
            {
                // The length limit comes from the device interpreter. Only an XmlException falls
                // back to a 64-character limit, with a warning.
                maxLen = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().ProgramInfoStringMaxLength(devOjbect);
            }
            catch (XmlException ex)
            {
                ShowMessage(string.Format(CultureInfo.CurrentCulture, "{0} - imposing limit of 64 characters", ex.Message), Severity.Warning);
                maxLen = 64;
            }

            // Title and Company are added only when the project info contains the key. A value
            // longer than maxLen throws, and CreateBootApplication turns that into a failed build.
            if (projInfoObject.ContainsValue("Title"))
            {
                string title = projInfoObject.GetValue("Title") as string;
                if (title != null && title.Length > maxLen)
                {
                    throw new DupExeCodeGenException("Program Title is too long.");
                }

                imageObject.NewProgramInformationString(ProgramInformationStringId.ProjectTitle, title);
            }

            if (projInfoObject.ContainsValue("Company"))
            {
                string company = projInfoObject.GetValue("Company") as string;
                if (company != null && company.Length > maxLen)
                {
                    throw new DupExeCodeGenException("Program Company Name is too long.");
                }

                imageObject.NewProgramInformationString(ProgramInformationStringId.CompanyName, company);
            }

            // The active profile name is added unconditionally, with no length check.
            imageObject.NewProgramInformationString(ProgramInformationStringId.ProfileName, ComponentManager.Singleton.ActiveProfileName);

            // The file name string is the project file name up to its first dot. For example,
            // "Line.v2.project" gives "Line".
            string[] filePath = new FileInfo(project.Path).Name.Split(new[] { '.' });
            if (filePath.Length != 0)
            {
                imageObject.NewProgramInformationString(ProgramInformationStringId.FileName, filePath[0]);
            }

            // The compilation time is the current local time formatted with the current culture's
            // default DateTime format.
            imageObject.NewProgramInformationString(ProgramInformationStringId.CompilationDate, DateTime.Now.ToString());  // CompliationDate is closer to boot app gen time (CreationDate ver: where user app obj is created)

            // Check from Application Information properties.
            IApplicationInfoObjectProperty m_appInfValues = applicationObject.MetaObject.GetProperty(ObjectGuids.Elrevia.ApplicationInfoObjectProperty) as IApplicationInfoObjectProperty;

            // Author and Version prefer the application info property and fall back to the project
            // info only when the application value is empty. When the property exists but lacks a
            // key, no string is added for that key.
            if (m_appInfValues != null)
            {
                if (m_appInfValues.ContainsValue("Author"))
                {
                    string author = m_appInfValues.GetValue("Author") as string;
                    if (author != null && author.Length > maxLen)
                    {
                        throw new DupExeCodeGenException("Program Author is too long.");
                    }

                    if (!string.IsNullOrEmpty(author))
                    {
                        imageObject.NewProgramInformationString(ProgramInformationStringId.Author, author);
                    }
                    else if (projInfoObject.ContainsValue("Author"))
                    {
                        imageObject.NewProgramInformationString(ProgramInformationStringId.Author, projInfoObject.GetValue("Author") as string);
                    }
                }

                if (m_appInfValues.ContainsValue("Version"))
                {
                    string version = m_appInfValues.GetValue("Version") as string;
                    if (version != null && version.Length > maxLen)
                    {
                        throw new DupExeCodeGenException("Program Version is too long.");
                    }

                    if (!string.IsNullOrEmpty(version))
                    {
                        imageObject.NewProgramInformationString(ProgramInformationStringId.Version, version);
                    }
                    else
                    {
                        if (projInfoObject.ContainsValue("Version"))
                        {
                            // The project info version is added through ToString, so a non-string
                            // value is converted before it is stored.
                            imageObject.NewProgramInformationString(ProgramInformationStringId.Version, projInfoObject.GetValue("Version").ToString());
                        }
                    }
                }
            }
            else
            {
                // Just in case Elrevia changes, this prevents a bug if old elrevia version does not support the app info object.
                if (projInfoObject.ContainsValue("Author"))
                {
                    imageObject.NewProgramInformationString(ProgramInformationStringId.Author, projInfoObject.GetValue("Author") as string);
                }

                if (projInfoObject.ContainsValue("Version"))
                {
                    imageObject.NewProgramInformationString(ProgramInformationStringId.Version, projInfoObject.GetValue("Version").ToString());
                }
            }
        }

        /// <summary>
        /// Get the Executable code for the current project
        /// Most of the logic part is taken from copyctprj
        /// 
        /// DANGER - Do NOT Touch this code unless you really know what you are doing!
        /// </summary>
        /// <param name="applicationObject">Application Object</param>
        /// <param name="binwriter">Binary writer data stream</param>
        /// <param name="warningCount">Total warning count</param>
        /// <param name="errorCount">Total error count</param>
        /// <param name="codeSize">total code size</param>
        /// <param name="dataSize">total data size</param>
        /// <param name="fileHeader">File header for downloader</param>
        /// <param name="result">The result.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Copyctprj generates exception on all faults")]
        private void GetExecutableCode(IApplicationObject applicationObject, BinaryWriter binwriter, out int warningCount, out int errorCount, out int codeSize, out int dataSize, out _3SExeCodeHeader fileHeader, IDupExeCodeInfo result)
        {
            // The out values are set first so that the early returns still hand back defined
            // values. The default header has zero task offsets, so the caller's entry-point checks
            // are then skipped.
            codeSize = 0;
            dataSize = 0;
            fileHeader = new _3SExeCodeHeader();

            // With the fresh, empty stream that CreateBootApplication passes in, the length is 0
            // and no alignment padding is written.
            if (binwriter.BaseStream.Length % 4 != 0)
            {
                byte[] padding = new byte[4 - (binwriter.BaseStream.Length % 4)];
                binwriter.Write(padding);
            }

            errorCount = 0;
            warningCount = 0;
            // The list of compiled POUs and BuildFailed are reset on every call, so they describe
            // only this build.
            result.CompiledPous.Clear();
            this.BuildFailed = false;
            try
            {
                // >> Make space for the header
                binwriter.Write(new byte[(int)_3SExeCodeHeader.HeaderSize]);

                // HeaderSize zero bytes were reserved just above, and the real header overwrites
                // them at the end. Returning here leaves codeSize equal to that zeroed block and
                // counts no error.
                IProject project = CoreHelper.GetSystemInstance<IProjects>().PrimaryProject;

                if (project == null)
                {
                    return;
                }

                // This exception and every other one in this try are caught below and counted as a
                // single error, not propagated.
                if (applicationObject == null)
                {
                    throw new DupExeCodeGenException("Couldn't locate a application object");
                }

                Guid applicationId = ((IOnlineApplicationObject)applicationObject).ApplicationGuid;

                // An application without an application guid also returns quietly, without
                // counting an error.
                if (applicationId == Guid.Empty)
                {
                    return;
                }

                // Clear all the boot app specific messages from the build panel since we dont want to drown the windwos
                BuildHelper.Clean(applicationId);
                // The ids of all project objects are fetched once, and the loop further down scans
                // them for the task POUs.
                Guid[] uniqueProjectObjectIds = CoreHelper.GetSystemInstance<IObjectManager>().GetAllObjects(project.Handle);

                if (!CoreHelper.GetSystemInstance<ICompilerVersionManager6>().CompilerVersionGreaterEq(3, 5, 7, 0))
                {
                    if (!string.IsNullOrEmpty(result.FreewheelingPouName))
                    {
                        DeviceHelper.SetDUPLinkAlways(applicationObject, result.FreewheelingPouName, true);
                    }

                    if (!string.IsNullOrEmpty(result.CyclicPouName))
                    {
                        DeviceHelper.SetDUPLinkAlways(applicationObject, result.CyclicPouName, true);
                    }
                }

                // A full rebuild is forced. Code is then generated only if the language model does
                // not report the application as up to date.
                CoreHelper.GetSystemInstance<ILanguageModelManager>().ForceRebuildAll(applicationId);

                bool isUpToDate = false;

                if (CoreHelper.GetSystemInstance<ICompilerVersionManager6>().CompilerVersionGreaterEq(3, 3, 1, 1))
                {
                    bool onlyboilerplatestale;
                    ICompileContext10 compileContext =
                        CoreHelper.GetSystemInstance<ILanguageModelManager>().GetCompileContext(applicationId)
                            as ICompileContext10;
                    isUpToDate = compileContext != null
                                    ? compileContext.IsUpToDate(out onlyboilerplatestale)
                                    : CoreHelper.GetSystemInstance<ILanguageModelManager>().IsUpToDate(applicationId, out onlyboilerplatestale);
                }
                else if (CoreHelper.GetSystemInstance<ICompilerVersionManager6>().CompilerVersionGreaterEq(3, 2, 2, 10))
                {
                    bool onlyboilerplatestale;
                    isUpToDate = CoreHelper.GetSystemInstance<ILanguageModelManager>().IsUpToDate(applicationId, out onlyboilerplatestale);
                }

                if (!isUpToDate)
                {
                    // A failed code generation throws, which is counted as an error and leaves the
                    // header zeroed.
                    if (!CoreHelper.GetSystemInstance<ILanguageModelManager>().GenerateCode(applicationId, false, false))
                    {
                        throw new GenerateCodeFailedException(Prt.GenerateCodeFailed);
                    }
                }

                Guid deviceGuid = ((IOnlineApplicationObject)applicationObject).DeviceGuid;
                // The device, its identification and its target settings are each required, and a
                // missing one throws into the catch.
                IDeviceObject devOjbect = CoreHelper.GetSystemInstance<IObjectManager>().GetObjectToRead(project.Handle, deviceGuid).Object as IDeviceObject;
                if (devOjbect == null)
                {
                    throw new DupExeCodeGenException("Couldn't locate a device object");
                }

                IDeviceIdentification devId = devOjbect.DeviceIdentification;
                if (devId == null)
                {
                    throw new DupExeCodeGenException("Could not read the device id.");
                }

                ITargetSettings targetSettings = CoreHelper.GetSystemInstance<ITargetSettingsManager3>().Settings.GetTargetSettingsById(devId);
                if (targetSettings == null)
                {
                    throw new DupExeCodeGenException("Could not read the target settings.");
                }

                // The Motorola byte order setting decides whether the external table and the
                // header are written big-endian.
                bool motorolabyteOrder = targetSettings.GetBoolValue(CGConstants.TRG_MOTOROLABYTEORDER, false);

                #region External Functions

                // ht maps upper-case function names to the device's external function indices.
                // Names in it are excluded from the code chunks, and every external reference must
                // be present in it.
                Hashtable ht = new Hashtable();

                if (!string.IsNullOrEmpty(devOjbect.DeviceInfo.Custom))
                {
                    // LoadXml sits outside the inner try, so malformed device XML throws into the
                    // outer catch and counts as an error rather than a warning.
                    XmlDocument xmlDocument = new XmlDocument();

                    // Load the file with the device description
                    xmlDocument.LoadXml(devOjbect.DeviceInfo.Custom);

                    // Getting the external function referencing information stored in
                    // the target description file
                    XmlNodeList list = xmlDocument.GetElementsByTagName("ExternalFunctionsMapping");

                    if (list.Count > 0)
                    {
                        try
                        {
                            // Filling up the hashtable with all external functions in the
                            // device description file
                            foreach (XmlNode efDescr in list[0].ChildNodes)
                            {
                                string functionName = string.Empty;
                                int index = -1;

                                if (efDescr.Name == "Function" && efDescr.Attributes != null)
                                {
                                    XmlAttribute attribute = efDescr.Attributes.GetNamedItem("name") as XmlAttribute;
                                    if (attribute != null)
                                    {
                                        functionName = attribute.Value;
                                    }

                                    attribute = efDescr.Attributes.GetNamedItem("index") as XmlAttribute;
                                    if (attribute != null)
                                    {
                                        index = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
                                    }

                                    if (functionName.Length > 0 && index != -1 && !ht.ContainsKey(functionName.ToUpperInvariant()))
                                    {
                                        ht.Add(functionName.ToUpperInvariant(), index);
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // An index that fails to parse stops reading the remaining entries and
                            // counts one warning; entries added before it are kept.
                            ShowMessage("An error occurred while reading external function mapping from device description", Severity.Warning);
                            warningCount++;
                        }
                    }
                }
                else
                {
                    // Without custom device info, ht stays empty. Any external reference found
                    // later then throws.
                    ShowMessage("No external function mapping defined in device description (DeviceInfo/Custom/ExternalFunctionsMapping)", Severity.Warning);
                    warningCount++;
                }

                #endregion

                Guid guidFreeWheelingTaskProject = Guid.Empty;
                Guid guidCycicTaskProject = Guid.Empty;

                // A task POU is matched when its dotted name contains ".<application name>." and
                // ends with ".<POU name>" ignoring case, and it is an IPOUObject directly under
                // the application. For example, "Proj.Dev.App.MainCyclic" matches application
                // "App" with cyclic POU "MainCyclic". When several objects match, the last one
                // wins.
                foreach (Guid objectId in uniqueProjectObjectIds)
                {
                    string fullName = CoreHelper.GetSystemInstance<IObjectManager>().GetDottedFullName(project.Handle, objectId);

                    if (fullName.Contains("." + applicationObject.MetaObject.Name + "."))
                    {
                        if (fullName.EndsWith(string.Format(CultureInfo.InvariantCulture, ".{0}", result.FreewheelingPouName), StringComparison.OrdinalIgnoreCase))
                        {
                            IMetaObjectStub metaObjectStub = CoreHelper.GetSystemInstance<IObjectManager>().GetMetaObjectStub(project.Handle, objectId);

                            if (typeof(IPOUObject).IsAssignableFrom(CoreHelper.GetSystemInstance<IObjectManager>().GetMetaObjectStub(project.Handle, objectId).ObjectType) && metaObjectStub.ParentObjectGuid == applicationId)
                            {
                                guidFreeWheelingTaskProject = objectId;
                            }
                        }

                        if (fullName.EndsWith(string.Format(CultureInfo.InvariantCulture, ".{0}", result.CyclicPouName), StringComparison.OrdinalIgnoreCase))
                        {
                            IMetaObjectStub metaObjectStub = CoreHelper.GetSystemInstance<IObjectManager>().GetMetaObjectStub(project.Handle, objectId);

                            if (typeof(IPOUObject).IsAssignableFrom(CoreHelper.GetSystemInstance<IObjectManager>().GetMetaObjectStub(project.Handle, objectId).ObjectType) && metaObjectStub.ParentObjectGuid == applicationId)
                            {
                                guidCycicTaskProject = objectId;
                            }
                        }
                    }
                }

                // Store all externals in a list
                List<ExtFunctionReferenceTableEntry> entries = new List<ExtFunctionReferenceTableEntry>();

                IDownloadInfo elreviaDownloadInformation;

                ICompiledPOU globalinitCompName = null;
                ICompiledPOU freewheel = null;
                ICompiledPOU cyclic = null;

                // The instance list is cleared here so that chunks from a previous build are not
                // written again.
                _compc.Clear();

                // Compiled POUs are collected only when at least one task POU was found. Otherwise
                // _compc stays empty and only the header and the external table are written.
                if (guidFreeWheelingTaskProject != Guid.Empty || guidCycicTaskProject != Guid.Empty)
                {
                    ICompileContext10 compileContext =
                        CoreHelper.GetSystemInstance<ILanguageModelManager>().GetCompileContext(applicationId)
                            as ICompileContext10;

                    if (compileContext == null)
                    {
                        throw new DupExeCodeGenException("Could not get the compile context.");
                    }

                    // Get static __global_init function
                    ISignature globalinitSignature = compileContext.GetSignature("global__init");

                    // The global init function is optional. When present, its offset is written to
                    // the header.
                    if (globalinitSignature != null)
                    {
                        globalinitCompName = compileContext.GetCompiledPOUById(globalinitSignature.Id);
                    }

                    freewheel = compileContext.GetCompiledPOU(guidFreeWheelingTaskProject);
                    cyclic = compileContext.GetCompiledPOU(guidCycicTaskProject);

                    // A task POU without compiled code produces a link-always warning that is not
                    // counted in warningCount; its header offset then stays 0.
                    if (freewheel == null)
                    {
                        ShowMessage(string.Format(Prt.LinkAlwaysWarning, result.FreewheelingPouName), Severity.Warning);
                    }
                    
                    if (cyclic == null)
                    {
                        ShowMessage(string.Format(Prt.LinkAlwaysWarning, result.CyclicPouName), Severity.Warning);
                    }

                    // Insert POUs on the writer on the output order, sorted by offset
                    foreach (ICompiledPOU4 compc in compileContext.GetAllCompiledPOUsEx())
                    {
                        // Chunks without code, functions supplied by the device's external map and
                        // the online-change code are left out. Each remaining chunk is recorded by
                        // name and size and inserted in offset order.
                        if (compc.CompiledCode != null && !ht.ContainsKey(compc.Name.ToUpperInvariant()) && compc.Name != "__ONLINE__CHANGE__CODE")          // order by offset
                        {
                            result.CompiledPous.Add(new KeyValuePair<string, int>(compc.Name, compc.CompiledCode.CodeSize));
                            _compc.Insert(this.GetPosition(compc.CompiledCode.Location.Offset), compc.CompiledCode);
                        }
                    }
                }

                // A Clock task requires the POU found for the cyclic task name, and a task of
                // CTKindOfTask.Cyclic requires the POU found for the freewheeling task name; the
                // messages call these the Clock and Freewheeling tasks.
                var timeTasks = ProjectHelper.FindAllObjectsBelow<ICTTaskObject>(applicationObject);
                if (timeTasks != null && timeTasks.Any())
                {
                    var clockTask = timeTasks.FirstOrDefault(t => t.CTTaskDefinition.CTKindOfTask == CTKindOfTask.Clock);
                    var cyclictask = timeTasks.FirstOrDefault(t => t.CTTaskDefinition.CTKindOfTask == CTKindOfTask.Cyclic);

                    if (clockTask != null && guidCycicTaskProject == Guid.Empty)
                    {
                        throw new DupExeCodeGenException("There is a Clock task with no associated POU to execute.");
                    }

                    if (cyclictask != null && guidFreeWheelingTaskProject == Guid.Empty)
                    {
                        throw new DupExeCodeGenException("There is a Freewheeling task with no associated POU to execute.");
                    }
                }

                elreviaDownloadInformation =
                    CoreHelper.GetSystemInstance<ILanguageModelManager>().GetDownloadInfo(
                        applicationId, false, false);

                // Each external reference in the download info must have an index in ht; otherwise
                // an XmlException naming the function is thrown and counted as an error. Each
                // table entry holds the name, the index and the offset of the function pointer.
                foreach (IExternalReference externalRef in elreviaDownloadInformation.ExternalReferences)
                {
                    if (!ht.ContainsKey(externalRef.Name.ToUpperInvariant()))
                    {
                        throw new XmlException(string.Format(CultureInfo.CurrentCulture, "Function '{0}' not defined in list of external functions in device description file.", externalRef.Name));
                    }

                    int externalindex = (int)ht[externalRef.Name.ToUpperInvariant()];
                    entries.Add(new ExtFunctionReferenceTableEntry(externalRef.Name, externalindex, externalRef.PointerLocation.Offset));
                }

                // The header records the table size as 8 bytes per entry.
                int offsetData = 8 * entries.Count;

                // Iterate comp chunks
                for (int i = 0; i < _compc.Count; i++)
                {
                    // Zeros equal to the first chunk's offset are written before it, so a chunk's
                    // position after the header equals its compiled offset. This is what lets the
                    // header store HeaderSize plus the offset as the entry point.
                    if (i == 0)
                    {
                        // Pad from zero....
                        byte[] padding = new byte[_compc[i].Location.Offset];
                        if (padding.Length != 0)
                        {
                            binwriter.Write(padding);
                        }
                    }

                    _compc[i].GetCode(binwriter);

                    if (i < _compc.Count - 1)
                    {
                        // The gap between consecutive chunks is filled with zeros. For example,
                        // chunks at offset 0 with size 40 and at offset 48 get 8 zero bytes
                        // between them. The chunks must not overlap: an overlap makes this length
                        // negative, and the allocation throws into the catch.
                        byte[] padding = new byte[_compc[i + 1].Location.Offset - (_compc[i].Location.Offset + _compc[i].CodeSize)];
                        if (padding.Length != 0)
                        {
                            binwriter.Write(padding);
                        }
                    }
                }

                // heavy trailing padding
                if (binwriter.BaseStream.Length % 4 != 0)
                {
                    byte[] padding = new byte[4 - (binwriter.BaseStream.Length % 4)];
                    binwriter.Write(padding);
                }

                // Sort Entries
                entries.Sort();
                // After Sort, the last entry supplies HighestIndexExtFunc, using the ordering that
                // ExtFunctionReferenceTableEntry defines.
                int iHighestIndex = 0;

                // Write tuples
                foreach (ExtFunctionReferenceTableEntry entry in entries)
                {
                    // Each entry is written as its index bytes followed by its pointer-offset
                    // bytes. The bytes are swapped to big-endian only when the host is
                    // little-endian and the target asks for Motorola order.
                    byte[] data = BitConverter.GetBytes(entry.Index);

                    if (BitConverter.IsLittleEndian && motorolabyteOrder)
                    {
                        data = _3SExeCodeHeader.SwapByteArray(data);
                    }

                    binwriter.Write(data);

                    data = BitConverter.GetBytes(entry.OffsetFuncPointer);
                    if (BitConverter.IsLittleEndian && motorolabyteOrder)
                    {
                        data = _3SExeCodeHeader.SwapByteArray(data);
                    }

                    binwriter.Write(data);
                }

                if (entries.Count > 0)
                {
                    iHighestIndex = entries[entries.Count - 1].Index;          // Index von letztem dort eingetragenen externen Verweis
                }

                // The header is marked as version 5, and DeviceVersion stays 0 unless the device
                // version parses.
                fileHeader.HeaderVersionId = HeaderVersions.HeaderVersion5Id;
                fileHeader.DeviceVersion = 0;

                try
                {
                    Version v = new Version(devId.Version);
                    fileHeader.DeviceVersion = (v.Major << 24) | ((v.Minor & 0xff) << 16) | ((v.Build & 0xff) << 8) | (v.Revision & 0xff);
                }
                catch (Exception)
                {
                    // An unparseable device version is reported as an error but not counted, so it
                    // alone does not fail the build.
                    ShowMessage(string.Format(CultureInfo.CurrentCulture, Strings.DupExeCodeGenerator_InvaidDeviceVersion, devId.Id), Severity.Error);
                }

                fileHeader.SizeData = 0;

                foreach (IArea area in elreviaDownloadInformation.Areas)
                {
                    // The data size comes from the first area flagged as Data and is truncated to
                    // ushort.
                    if ((area.Flags & DataSegmentFlags.Data) == DataSegmentFlags.Data)
                    {
                        fileHeader.SizeData = (ushort)area.Size;            // total size of COSYS data memory
                        break;
                    }
                }

                int offsetNextFunc;
                int sizeFuncs;

                // offsetNextFunc starts at the first chunk's position in the file: the header size
                // plus that chunk's compiled offset.
                if (_compc.Count == 0)
                {
                    offsetNextFunc = (int)_3SExeCodeHeader.HeaderSize;     // code starts right after the file header
                }
                else
                {
                    offsetNextFunc = (int)_3SExeCodeHeader.HeaderSize + _compc[0].Location.Offset;
                }

                // Evaluate total startup function size : 
                if (_compc.Count == 1)
                {
                    sizeFuncs = _compc[0].CodeSize;
                }
                else if (_compc.Count > 1)
                {
                    sizeFuncs = (_compc[_compc.Count - 1].Location.Offset + _compc[_compc.Count - 1].CodeSize) - _compc[0].Location.Offset;
                }
                else
                {
                    sizeFuncs = 0;
                }

                if (entries.Count > 0)              // Fill external reference table start offset
                {
                    // The table offset is the end of the code rounded up to a multiple of 4. For
                    // example, 100 plus 58 is 158, and 158 % 4 is 2, so the table starts at 160,
                    // matching the trailing padding written above.
                    if (((offsetNextFunc + sizeFuncs) % 4) == 0)
                    {
                        offsetNextFunc += sizeFuncs;
                        fileHeader.OffsetExtFuncRefTable = (ushort)offsetNextFunc;
                    }
                    else
                    {
                        offsetNextFunc += sizeFuncs + 4 - (offsetNextFunc + sizeFuncs) % 4;
                        fileHeader.OffsetExtFuncRefTable = (ushort)offsetNextFunc;
                    }

                    fileHeader.SizeExtFuncRefTable = (ushort)offsetData;
                    fileHeader.HighestIndexExtFunc = (ushort)iHighestIndex;
                }
                else
                {
                    // Without external references, all three table fields in the header are 0.
                    fileHeader.OffsetExtFuncRefTable = 0;
                    fileHeader.SizeExtFuncRefTable = 0;
                    fileHeader.HighestIndexExtFunc = 0;
                }

                fileHeader.OffsetGlobalInitFunction = 0;

                if (globalinitCompName != null)
                {
                    // Each entry point offset is the header size plus the compiled offset, cast to
                    // ushort. A value of 0 means the function or task program is absent.
                    fileHeader.OffsetGlobalInitFunction = (ushort)(_3SExeCodeHeader.HeaderSize + globalinitCompName.CompiledCode.Location.Offset);
                    offsetNextFunc = fileHeader.OffsetGlobalInitFunction + globalinitCompName.CompiledCode.CodeSize;
                }

                fileHeader.OffsetToFreewheelingTaskPrg = 0;

                if (guidFreeWheelingTaskProject != Guid.Empty && freewheel != null)
                {
                    fileHeader.OffsetToFreewheelingTaskPrg = (ushort)(_3SExeCodeHeader.HeaderSize + freewheel.CompiledCode.Location.Offset);
                    offsetNextFunc = fileHeader.OffsetToFreewheelingTaskPrg + freewheel.CompiledCode.CodeSize;
                }

                fileHeader.OffsetToCyclicTaskPrg = 0;

                if (guidCycicTaskProject != Guid.Empty && cyclic != null)
                {
                    fileHeader.OffsetToCyclicTaskPrg = (ushort)(_3SExeCodeHeader.HeaderSize + cyclic.CompiledCode.Location.Offset);
                    offsetNextFunc = fileHeader.OffsetToCyclicTaskPrg + cyclic.CompiledCode.CodeSize;
                }

                try
                {
                    // The manufacturer device id is the identification id with spaces removed and
                    // leading zeros trimmed, parsed as hexadecimal. For example, "00 1A 2B" gives
                    // 0x1A2B, which is 6699. Any parse failure stores 0.
                    fileHeader.ManufacturerDeviceId = Convert.ToInt32(devOjbect.DeviceIdentification.Id.Replace(" ", string.Empty).TrimStart(new[] { '0' }), 16);
                }
                catch
                {
                    fileHeader.ManufacturerDeviceId = 0;
                }

                // The code and data guids from the download info are stored in the header as byte
                // arrays.
                fileHeader.CodeGuid = elreviaDownloadInformation.CodeId.ToByteArray();
                fileHeader.DataGuid = elreviaDownloadInformation.DataId.ToByteArray();

                // The header is written last because its offsets are known only after the layout.
                // Seeking to 0 makes it overwrite the zero block reserved at the start, so the
                // stream length does not change.
                binwriter.BaseStream.Position = 0;

                fileHeader.WriteHeader(binwriter, motorolabyteOrder);
            }
            catch (Exception ex)
            {
                // Any exception counts as exactly one error and sets BuildFailed. The header then
                // stays zeroed or partly set up, as it was when the exception occurred.
                ShowMessage(string.Format(CultureInfo.CurrentCulture, "CT Error : {0}", ex.Message), Severity.Error);
                errorCount++;
                this.BuildFailed = true;
            }

            // codeSize is the whole stream length: header, padding, code and external table. The
            // caller copies exactly this many bytes.
            dataSize = fileHeader.SizeData;
            codeSize = (int)binwriter.BaseStream.Length;
        }
        #endregion

        #region ISystemInstanceRequiresInitialization Members
        /// <summary>
        /// The method is called after all other SystemInstances are available. The class can now look up other SystemInstances.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // The compiler-version handler can only be attached once the compiler version manager
            // system instance exists, which is why the subscription happens here and not in the
            // constructor.
            CoreHelper.GetSystemInstance<ICompilerVersionManager2>().CompilerVersionChanged += new CompilerVersionChangedEventHandler(this.DupExeCodeGenerator_CompilerVersionChanged);
        }
        #endregion

        /// <summary>
        /// Gets the index at which compiled code with the given offset keeps the list ordered by offset
        /// </summary>
        /// <param name="iOffset">The code offset</param>
        /// <returns>The insertion index</returns>
        private int GetPosition(int iOffset)
        {
            // The insertion index is the first position whose offset is strictly greater, so equal
            // offsets go after existing ones. For example, with offsets [0, 40, 96], a new offset
            // of 40 is inserted at index 2.
            for (int i = 0; i < _compc.Count; i++)
            {
                if (_compc[i].Location.Offset > iOffset)
                {
                    return i;
                }
            }

            return _compc.Count;
        }

        /// <summary>
        /// Flushes the results structure when switching projects to avoid stale data.
        /// </summary>
        /// <param name="oldProject">The project being switched away from.</param>
        /// <param name="newProject">The project being switched to.</param>
        private static void Projects_AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            try
            {
                // Stored results are keyed by device guid, so they are dropped on a project switch
                // to stop lookups returning results from the previous project.
                _codeGenerationResults.Clear();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Display the finialised code message to the user
        /// </summary>
        /// <param name="message">Information message of current state</param>
        /// <param name="severity">Message severity as required by message pane</param>
        private static void ShowMessage(string message, Severity severity)
        {
            // The category is created again on every call. When it or the message is null, the
            // message is dropped without any error.
            IMessageCategory messageCategorySFC = CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Elrevia.CompilerMessageCategory);
            if (messageCategorySFC == null || message == null)
            {
                return;
            }

            // Each message is a new message object from the instance factory, created with the
            // newest-version constraint, and added to the compiler category.
            var msg = ComponentManager.Singleton.InstanceFactory.CreateInstance<ICTMessage>(ObjectGuids.Mcs.MessageType, new NewestVersionConstraint());
            msg.Severity = severity;
            msg.Text = message;
            CoreHelper.GetSystemInstance<IMessageStorage>().AddMessage(messageCategorySFC, msg);
        }

        /// <summary>
        /// Forces the regeneration of code when the IEC61131-3 Engineering version is changed to a version whichg supports macros/conditional compilation.
        /// </summary>
        /// <param name="sender">The initiator of the event.</param>
        /// <param name="args">The event parameters.</param>
        private void DupExeCodeGenerator_CompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
        {
            // When the compiler version changes, the task POUs of every DriveUserProgram
            // application are marked link-always. When an application has no task of a kind, the
            // name passed for it is an empty string.
            IEnumerable<ICTApplication> applications = ProjectHelper.FindAllObjects<ICTApplication>();
            foreach (var application in applications)
            {
                if (application.ApplicationType == CTProgramImageType.DriveUserProgram)
                {
                    string cyclicpou;
                    string freewheelingpou;
                    GetTaskPouNames(application, out cyclicpou, out freewheelingpou);
                    DeviceHelper.SetDUPLinkAlways(application, cyclicpou, true);
                    DeviceHelper.SetDUPLinkAlways(application, freewheelingpou, true);
                }
            }
        }
   }
}
