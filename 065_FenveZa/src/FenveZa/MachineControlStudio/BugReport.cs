/*
 * Gathers crash diagnostics into three temporary files when constructed: the exception chain as
 * text, a versions listing of the active profile and its plug-ins, and a capture of the primary
 * screen. Process calls Save, which builds the target folder and file name and hands the three
 * paths to ZipHelper.Pack, adding the primary project file when it exists on disk. The temp files
 * live from the constructor until Dispose or the finalizer deletes them, so Process must run
 * before disposal. Errors from creating the folder are shown in an error message box, while errors
 * during packing are dropped.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.PInvoke;
using _3S.ElreVia.Compression;
using FenveZa.MachineControlStudio.Properties;
using System.Drawing;

namespace FenveZa.MachineControlStudio
{
    /// <summary>
    /// Represents a bug report, which will be generated and saved as an archive in the temp directory.
    /// </summary>
	public class BugReport : IDisposable
	{
        /// <summary>
        /// Construct a bug report.
        /// </summary>
        /// <param name="ex">The exception to report.</param>
        public BugReport(Exception ex, ComponentManager componentMgr)
        {
        	if (ex == null) {
				throw new ArgumentNullException("ex");
			}
			if (componentMgr == null) {
				throw new ArgumentNullException("componentMgr");
			}
			
			// Each helper returns the path of a fresh temp file; the fields keep these paths for
			// CreateBugReportArchive and for deletion in Dispose.
			_stExceptionFile = CreateExceptionFile(ex);
            _stVersionsFile = CreateVersionsFile(componentMgr);
            _stScreenshotFile = CreateScreenshotFile();
        }

        /// <summary>
        /// Finalization.
        /// </summary>
        ~BugReport()
        {
            // Runs the same deletion as Dispose, so the temp files are removed even when Dispose
            // is never called.
            Dispose(false);
        }
        
        #region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			// Dispose(true) has already deleted the files, so the finalizer pass is suppressed.
			GC.SuppressFinalize(this);
		}

		#endregion

		private void Dispose(bool bDisposing)
        {
            // _bDisposed makes repeated calls do nothing; bDisposing does not change the work,
            // since only file paths are released here.
            if (! _bDisposed) {
                if (File.Exists(_stExceptionFile)) {
				    File.Delete(_stExceptionFile);
                }
                if (File.Exists(_stVersionsFile)) {
				    File.Delete(_stVersionsFile);
                }
                if (File.Exists(_stScreenshotFile)) {
				    File.Delete(_stScreenshotFile);
                }
                _bDisposed = true;
            }
        }
        
        /// <summary>
        /// Process the bug report.
        /// </summary>
        public void Process()
        {
            try {
                Save();
            }
            catch (Exception e) {
                // Directory errors from Save end here; the message is shown with the ELREVIA_Error
                // resource as caption and nothing is rethrown.
                MessageBox.Show(e.Message,
                                Resources.ELREVIA_Error,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

		/// <summary>
        /// Saves the bug report to the temp directory.
        /// </summary>
        private void Save()
        {
            // Save the bug report to the temp directory.
            string stTemp = Path.GetTempPath();
            if (! string.IsNullOrEmpty(stTemp)) {
                
                // Create ELREVIA error directory if not exists.
                string stErrorDir = Path.Combine(stTemp, Oem.CompanyName, Oem.ApplicationName);
                // The folder nests company name and application name under the temp path, and
                // CreateDirectory builds any missing level.
                if (! Directory.Exists(stErrorDir)) {
                    Directory.CreateDirectory(stErrorDir);
                }
				
				
                // The file name uses a 12-hour clock with the AM/PM designator, down to the
                // second; any failure while naming or packing is caught and dropped here, unlike
                // the directory step above.
                try {
                    // Create reported filename.
                    string stFile = Path.Combine(stErrorDir, string.Format("bug report-{0:yyyy-MM-dd_hh-mm-ss-tt}.zip", DateTime.Now));

                    // Create archive: exception (full text), screenshot (BMP), versions (full text),
                    // and optionally include ELREVIA V3 project file (binary!).
                    CreateBugReportArchive(stFile);
                }
                catch (Exception) {}
            }
        }

        /// <summary>
        /// Create archive: exception (full text), screenshot (BMP), versions (full text),
        /// and optionally include ELREVIA V3 project file (binary!).
        /// </summary>
        /// <param name="stFileName">The ELREVIA error report file name.</param>
        private void CreateBugReportArchive(string stFileName)
        {
            // Create archive of bug report.

            string[] name;
            // name holds source paths and archiveName the entry names at the same index, so both
            // arrays must keep matching length and order.
            string[] archiveName;

            // Use project information explicitly if available.
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IEngine>() && SystemInstances.Engine != null && SystemInstances.Engine.Projects.PrimaryProject != null && File.Exists(SystemInstances.Engine.Projects.PrimaryProject.Path))
            {
                // This branch runs only when an engine instance is registered, the engine and its
                // primary project are non-null and the project path exists; the checks run left to
                // right, so each guards the next.
                name = new string[4];
                name[0] = _stExceptionFile;
                name[1] = _stVersionsFile;
                name[2] = _stScreenshotFile;
                name[3] = SystemInstances.Engine.Projects.PrimaryProject.Path;

                archiveName = new string[4];
                archiveName[0] = "Exception";
                archiveName[1] = "Versions";
                archiveName[2] = "Screenshot.bmp";
                // The project entry keeps its own file name, while the three temp files get fixed
                // entry names because their temp names are random.
                archiveName[3] = Path.GetFileName(SystemInstances.Engine.Projects.PrimaryProject.Path);
            }
            else
            {
                name = new string[3];
                name[0] = _stExceptionFile;
                name[1] = _stVersionsFile;
                name[2] = _stScreenshotFile;

                archiveName = new string[3];
                archiveName[0] = "Exception";
                archiveName[1] = "Versions";
                archiveName[2] = "Screenshot.bmp";
            }

            // Packs each name[i] into stFileName under the entry name archiveName[i].
            ZipHelper.Pack(stFileName, name, archiveName, 9);
        }

        /// <summary>
        /// Create the exception file.
        /// </summary>
        /// <returns>The path to the exception file.</returns>
        private static string CreateExceptionFile(Exception ex)
        {
            // The writer starts as null so the finally block can tell whether File.CreateText
            // succeeded.
            StreamWriter sw = null;
            try {
                string stFileName = Path.GetTempFileName();
                sw = File.CreateText(stFileName);

                sw.WriteLine("--------------------------------------------------------------------------------");
                sw.WriteLine(" {0} Exception File", Oem.ApplicationName);
                sw.WriteLine(" Created at: {0} ", DateTime.Now.ToLongDateString());
                sw.WriteLine("--------------------------------------------------------------------------------");
                // Walks the InnerException chain from the outermost exception inward, writing a
                // separator after each block; an exception wrapping one inner exception yields two
                // blocks.
                while (ex != null) {
                    sw.Write(GetExceptionInfo(ex));
                    sw.WriteLine("- - - - - - - - - -");
                    ex = ex.InnerException;
                }
                
                // The finally block still runs after this return, so the caller gets a closed,
                // flushed file.
                return stFileName;
            }
            finally {
                if (sw != null) {
                    sw.Close();
                }
            }
        }

        /// <summary>
        ///Get information from an exception.
        /// </summary>
        private static string GetExceptionInfo(Exception ex)
        {
            string stStackTrace = string.Empty;
            // StackTrace is null for an exception that was never thrown, which leaves the section
            // empty; otherwise the trace is trimmed and only its first line gets the three-space
            // indent.
            if (ex.StackTrace != null) {
                stStackTrace = "   " + ex.StackTrace.Trim();
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The assembly-qualified name tells apart same-named types from different assemblies.
            sb.AppendFormat("Type:       {0}" + Environment.NewLine, ex.GetType().AssemblyQualifiedName);
            sb.AppendFormat("Message:    {0}" + Environment.NewLine, ex.Message);
            sb.AppendFormat("Source:     {0}" + Environment.NewLine, ex.Source);
            sb.AppendFormat("Stack trace:" + Environment.NewLine + "{0}" + Environment.NewLine, stStackTrace);
            return sb.ToString();
        }

        /// <summary>
        /// Create the versions file.
        /// </summary>
        /// <returns>The path to the versions file.</returns>
        private static string CreateVersionsFile(ComponentManager componentMgr)
        {
            StreamWriter sw = null;
            try {
                string stFileName = Path.GetTempFileName();
                sw = File.CreateText(stFileName);

                sw.WriteLine("--------------------------------------------------------------------------------");
                sw.WriteLine(" {0} Versions File", Oem.ApplicationName);
                sw.WriteLine(" Created at: {0} ", DateTime.Now.ToLongDateString());
                sw.WriteLine("--------------------------------------------------------------------------------");
                // TabbedOutput pads each label so all values start in the same column.
                sw.WriteLine(TabbedOutput("Startup profile:", componentMgr.ActiveProfileName));
                sw.WriteLine(TabbedOutput("OS version:", Environment.OSVersion.ToString()));
                sw.WriteLine(TabbedOutput(".NET version:", Environment.Version.ToString()));
                sw.WriteLine("- - - - - - - - - -");

                // Each plug-in is resolved to the version that the active profile's constraint
                // picks from the cached versions; plug-ins with no versions, no constraint or no
                // matching version are skipped.
                foreach (Guid guid in componentMgr.PlugInCache.GetPlugInsFast())
                {
                    // An exception for one plug-in is swallowed so the rest of the list is still
                    // written.
                    try
                    {
                        var versions = componentMgr.PlugInCache.GetPlugInVersionsFast(guid);
                        var constraint = componentMgr.ActiveProfile.GetVersionConstraint(guid);

                        if (versions == null || constraint == null)
                            continue;

                        var version = constraint.FindVersionFast(versions);
                        if (version == null)
                            continue;
                        
                        var plugInName = new PlugInName(guid, version);
                        PlugInInformation info = componentMgr.PlugInCache.GetPlugInInformation(plugInName);
                        {
                            // Each line shows the plug-in title from its information record and
                            // the chosen version.
                            sw.WriteLine(TabbedOutput(info.Title, version.ToString()));
                        }
                    }
                    catch (Exception) { }
                }

                return stFileName;
            }
            finally {
                if (sw != null) {
                    sw.Close();
                }
            }
        }
        
        /// <summary>
        /// Create a screenshot file.
        /// </summary>
        /// <returns>The path to the screenshot file.</returns>
        private static string CreateScreenshotFile()
        {
            // Opens a device context for the whole display and wraps it so its HDC can serve as
            // the copy source.
            IntPtr ptr = Gdi32.CreateDC("DISPLAY", null, null, IntPtr.Zero);
            Graphics sg = Graphics.FromHdc(ptr);

            // The bitmap matches the primary screen's width and height, and the copy starts at
            // 0,0, so only that area is captured.
            Bitmap bmp = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, sg);
            Graphics g = Graphics.FromImage(bmp);

            IntPtr hDest = g.GetHdc();
            IntPtr hSrc = sg.GetHdc();

            Gdi32.BitBlt(hDest, 0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, hSrc, 0, 0, 0x00CC0020);

            // Both HDCs are released before the bitmap is saved, because GDI+ locks a Graphics
            // object while its HDC is held.
            g.ReleaseHdc(hDest);
            sg.ReleaseHdc(hSrc);

            string stFileName = Path.GetTempFileName();
            // The image goes to a new temp file, and that path is returned for archiving.
            bmp.Save(stFileName);

            return stFileName;
        }
        
        /// <summary>
        /// Returns two strings separated by lots of .
        /// </summary>
        private static string TabbedOutput(string st1, string st2)
        {
            // Appends dots after st1 and a space until the text is 40 characters long, then adds a
            // space and st2. For example, "OS version:" has 11 characters, so 28 dots follow its
            // space; a label of 39 or more characters gets no dots.
            StringBuilder sb = new StringBuilder();
            sb.Append(st1);
            sb.Append(' ');
            while (sb.Length < 40) {
                sb.Append('.');
            }
            sb.Append(' ');
            sb.Append(st2);
            return sb.ToString();
        }

        #region Variables

        /// <summary>
        /// Paths of the three temp files, set once in the constructor and deleted in Dispose.
        /// </summary>
        private string _stExceptionFile;
        private string _stVersionsFile;
        private string _stScreenshotFile;

		/// <summary>
		/// Set after the first deletion pass so later Dispose or finalizer calls do nothing.
		/// </summary>
		private bool _bDisposed;


        #endregion

	}
}
