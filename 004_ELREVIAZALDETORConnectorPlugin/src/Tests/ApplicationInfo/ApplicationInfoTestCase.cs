/*
 * Runs a scripted application-info test against a project loaded from a fixed archive. Each step
 * is an expression that calls one of the internal methods on this instance to set application or
 * project information, or to verify it. Verify connects the project to a server and checks the
 * stored author, description and version in two places: the commit's application record and the
 * boot application zip's meta.json. In the zip it also checks the released flag. Execute sets the
 * shared _project and _context fields before running the steps, and afterwards closes the project
 * and deletes its file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Text;
using ELREVIA.ZALDETOR.AutomationServerCommon.BootApplicationArchive;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Helpers;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectInfoObject;
using _3S.ElreVia.TestManager.AutomationPlatform;
using _3S.ElreVia.TestManager.Execution;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.ApplicationInfo
{
  [ExcludeFromCodeCoverage]
  public class ApplicationInfoTestCase : AbstractTestBase
  {
    /// <summary>
    /// Key of the application info property looked up on the application object.
    /// </summary>
    private static readonly Guid GUID_APPLICATIONINFOPROPERTY = new Guid("{86B3EDF4-9DCC-4f07-85B0-CCB2D559C8B0}");
    /// <summary>
    /// Fixed object key under which the project info object is looked up and added.
    /// </summary>
    private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

    private const string AppAuthor = "App Autor";
    private const string ProjectAuthor = "Project Author";
    private const string AppDesc = "App Description";
    private const string ProjectDesc = "Project Description";
    /// <summary>
    /// These versions are built through APEnvironment when the type is initialised, so the
    /// environment must be available before this class is first touched.
    /// </summary>
    private static readonly IVersion AppVersion = NewVersion(2, 3, 4, 5);
    private static readonly IVersion ProjectVersion = NewVersion(6, 7, 8, 9);
    /// <summary>
    /// VersionsDiffer treats this all-zero version as equal to a missing or empty version string.
    /// </summary>
    private static readonly IVersion EmptyVersion = NewVersion(0, 0, 0, 0);


    private readonly string _id;

    /// <summary>
    /// Steps are kept as expression trees so Title can print their text and Execute can compile and
    /// invoke them in order.
    /// </summary>
    private readonly Expression<Action<ApplicationInfoTestCase>>[] _steps;

    /// <summary>
    /// An empty step array is allowed; Execute then only loads the archive and cleans up.
    /// </summary>
    internal ApplicationInfoTestCase(string id, params Expression<Action<ApplicationInfoTestCase>>[] steps)
    {
      if (id == null) throw new ArgumentNullException("id");
      if (steps == null) throw new ArgumentNullException("steps");
      _id = id;
      _steps = steps;
    }

    /// <summary>
    /// Geben Sie die Kategorien an, zu denen der Test gehört
    /// </summary>
    public override IEnumerable<string> Categories
    {
      get { return new[] { "ApplicationInfo" }; }
    }

    /// <summary>
    /// Geben Sie den Titel des Testfalls an. Der Titel darf nicht leer sein.
    /// </summary>
    public override string Title
    {
      // The title joins the text of every step lambda with commas after the id, so two cases with
      // the same id but different steps get distinct titles.
      get { return "Test application info (" + _id + "): " + string.Join(",", _steps.Select(s => s.ToString())); }
    }


    /// <summary>
    /// The test's entry point
    /// </summary>
    /// <param name="context">
    /// The context provides all required operations to inspect and drive the AP.
    /// </param>
    public override string Execute(IAutomationPlatformTestContext context)
    {
      try
      {
        // The step methods read _project and _context, so both must be set before any step runs.
        _context = context;
        _project = LoadProjectOrArchive(context, @"TS_ZALDETOR_Connector\TS_ApplicationInfo.projectarchive");
        foreach (var step in _steps)
        {
          // Pumping the message loop before each step lets a cancel request be seen, and the run
          // stops with a failure before the next step starts.
          AsyncHelper.DoEvents();
          if (context.ScriptRunner.Canceled)
          {
            throw new TestFailedException("Test run cancelled");
          }
          step.Compile()(this);
        }
      }
      finally
      {
        _context = null;
        // The path is read before Close so the archive's file can still be deleted. If loading
        // failed, _project may be null, the path is null, and File.Exists returns false, so
        // nothing is deleted.
        var path = _project?.Path;
        _project?.Close();
        if (File.Exists(path))
        {
          File.Delete(path);
        }
      }

      return "Test executed";
    }

    private IProject _project;
    private IAutomationPlatformTestContext _context;

    /// <summary>
    /// Expected values that steps pass to Verify, matching what SetAppInfo and SetProjectInfo
    /// write.
    /// </summary>
    internal readonly Infoset ExpectAppSet = new Infoset(AppAuthor, AppDesc, AppVersion);
    internal readonly Infoset ExpectProjectSet = new Infoset(ProjectAuthor, ProjectDesc, ProjectVersion);
    internal readonly Infoset ExpectEmptySet = new Infoset("", "", EmptyVersion);

    /// <summary>
    /// structure for test data set
    /// </summary>
    internal struct Infoset : IEquatable<Infoset>
    {
      public readonly string Author;
      public readonly string Description;
      public readonly IVersion Version;

      /// <summary>
      /// Rejecting nulls lets Equals and GetHashCode call members on each field directly.
      /// </summary>
      public Infoset(string author, string description, IVersion version)
      {
        if (author == null) throw new ArgumentNullException("author");
        if (description == null) throw new ArgumentNullException("description");
        if (version == null) throw new ArgumentNullException("version");
        Author = author;
        Description = description;
        Version = version;
      }

      public bool Equals(Infoset other) {
        return Author == other.Author && Description == other.Description && Version.Equals(other.Version);
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is Infoset && Equals((Infoset) obj);
      }

      /// <summary>
      /// Combines the three field hashes by multiplying by 397 and XOR-ing; unchecked lets the
      /// multiplication wrap on overflow instead of throwing.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          var hashCode = Author.GetHashCode();
          hashCode = (hashCode*397) ^ Description.GetHashCode();
          hashCode = (hashCode*397) ^ Version.GetHashCode();
          return hashCode;
        }
      }

      public static bool operator ==(Infoset left, Infoset right) {
        return left.Equals(right);
      }

      public static bool operator !=(Infoset left, Infoset right) {
        return !left.Equals(right);
      }
    }

    internal void SetAppInfo()
    {
      // Builds a stub for every object in the project so their types can be inspected without
      // loading each object.
      var moses = APEnvironment.ObjectMgr.GetAllObjects(_project.Handle).Select(guid => APEnvironment.ObjectMgr.GetMetaObjectStub(_project.Handle, guid));
      // Single requires exactly one application object in the project and throws if there is none
      // or more than one.
      var mos = moses.Single(stub => typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType));
      var mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
      try
      {
        // Reuses the existing info property when present, otherwise creates a new one.
        var aip = ((IApplicationInfoObjectProperty) mo.GetProperty(GUID_APPLICATIONINFOPROPERTY)
                                                    ?? APEnvironment.TryCreateApplicationInfoObjectProperty());
        aip.PutValue("Author", AppAuthor);
        aip.PutValue("Description", AppDesc);
        // The application property stores the version as a string, while SetProjectInfo stores the
        // version object itself.
        aip.PutValue("Version", AppVersion.ToString());
        mo.AddProperty(aip);
        // Commits the change. On any exception the catch hands the object back through SetObject
        // with false before rethrowing.
        APEnvironment.ObjectMgr.SetObject(mo, true, this);
      }
      catch (Exception)
      {
        APEnvironment.ObjectMgr.SetObject(mo, false, this);
        throw;
      }
    }

    internal void CreateEmptyProjectInfo()
    {
      // Only adds the project info object when it is missing, so repeated calls from
      // EditProjectInfo do not add it twice.
      if (!APEnvironment.ObjectMgr.ExistsObject(_project.Handle, GUID_PROJECTINFOOBJECT))
      {
        var pio = APEnvironment.TryCreateProjectInfoObject();
        APEnvironment.ObjectMgr.AddObject(_project.Handle, Guid.Empty, GUID_PROJECTINFOOBJECT, pio, "Project Information", -1);
      }
    }

    internal void SetProjectInfo()
    {
      EditProjectInfo(SetProjectInfo);
    }

    /// <summary>
    /// Shared pattern for project info edits: ensure the object exists, take it for modification,
    /// apply the editor, then commit, or hand it back on failure.
    /// </summary>
    private void EditProjectInfo(Action<IProjectInfoObject> editor)
    {
      CreateEmptyProjectInfo();
      var mo = APEnvironment.ObjectMgr.GetObjectToModify(_project.Handle, GUID_PROJECTINFOOBJECT);
      try
      {
        var pio = (IProjectInfoObject) mo.Object;
        editor(pio);
        APEnvironment.ObjectMgr.SetObject(mo, true, this);
      }
      catch (Exception)
      {
        APEnvironment.ObjectMgr.SetObject(mo, false, this);
        throw;
      }
    }

    /// <summary>
    /// Static overload passed as an Action by the parameterless SetProjectInfo step above.
    /// </summary>
    private static void SetProjectInfo(IProjectInfoObject projectInfo)
    {
      projectInfo.PutValue("Author", ProjectAuthor);
      projectInfo.PutValue("Description", ProjectDesc);
      projectInfo.PutValue("Version", ProjectVersion);
    }

    internal void SetReleased()
    {
      EditProjectInfo(SetReleased);
    }

    private static void SetReleased(IProjectInfoObject projectInfo)
    {
      // Only the boot application's meta.json is checked against this flag in Verify.
      projectInfo.PutValue("Released", true);
    }

    /// <summary>
    /// Collects every mismatch into one message and throws a single TestFailedException at the end,
    /// so one run reports all differences. A download or archive problem is added to that message
    /// rather than thrown at once.
    /// </summary>
    internal void Verify(Infoset expected, bool expectedReleased)
    {
      var projectInfo = new CommonProjectInfo(_project.Handle, GetBaseUri(_context), "App Info Test", Array.Empty<JsonItemImpl>(), false, false);
      APEnvironment.ZaldetorWorkflowService.ConnectProjectToServer(
        projectInfo,
        "AppInfoTest_" + Guid.NewGuid().ToString(),
        APEnvironment.ZaldetorWorkflowService.PreCheckApplications(_project.Handle, null),
        null,
        null
      );
      var zaldetorRef = APEnvironment.ZaldetorWorkflowService.GetZaldetorRef(_project.Handle);

      var sb = new StringBuilder();
      // Reads the commit the project was connected with and requires it to hold exactly one
      // application.
      var app = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorRestApiService.GetCommitOfProject(zaldetorRef.ServerUrl, zaldetorRef.ProjectId, zaldetorRef.BaseCommit), null, null).Applications.Single();

      if (app.Author != expected.Author)
      {
        sb.AppendLine("DB Author mismatch: '" + expected.Author + "' vs. '" + app.Author);
      }

      if (app.Description != expected.Description)
      {
        sb.AppendLine("DB Description mismatch: '" + expected.Description + "' vs. '" + app.Description);
      }

      if (VersionsDiffer(app.Version, expected.Version))
      {
        sb.AppendLine($"DB Version mismatch: '{expected.Version}' vs. '{app.Version}'");
      }

      using (var ms = new MemoryStream())
      {
        // Downloads the boot application archive for that application's id, using the client for
        // the connected server's URL.
        using (var response = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorConnectionService.GetClient(zaldetorRef.ServerUrl, true).GetWebResponseAsync($"api/fs/source/bootapplication/{app.BootApplicationId}/zip"), null, null))
        {
          if (response.StatusCode != HttpStatusCode.OK)
          {
            sb.AppendLine($"Cannot download bootapp zip archive: {response.StatusCode}");
          }
          else
          {
            using (var stream = response.GetResponseStream())
            {
              if (stream == null)
              {
                sb.AppendLine("No response stream!");
              }
              else
              {
                // The response body is buffered in memory and rewound so the zip archive reads it
                // from the start.
                stream.CopyTo(ms);
                ms.Position = 0;

                using (var zip = new ZipArchive(ms, ZipArchiveMode.Read))
                {
                  var metaEntry = zip.GetEntry("meta.json");
                  if (metaEntry == null)
                  {
                    sb.AppendLine("No meta.json found!");
                  }
                  else
                  {
                    using (var stream1 = metaEntry.Open())
                    {
                      using (var reader = new StreamReader(stream1, Encoding.UTF8))
                      {
                        // Only the ProjectApplication part of the metadata is compared.
                        var bootApp = JsonConvert.DeserializeObject<BootApplicationMetaDataModel>(reader.ReadToEnd()).ProjectApplication;
                        if (bootApp.Author != expected.Author)
                        {
                          sb.AppendLine("BootApp Author mismatch: '" + expected.Author + "' vs. '" + bootApp.Author);
                        }

                        if (bootApp.Description != expected.Description)
                        {
                          sb.AppendLine("BootApp Description mismatch: '" + expected.Description + "' vs. '" + bootApp.Description);
                        }

                        if (VersionsDiffer(bootApp.Version, expected.Version))
                        {
                          sb.AppendLine($"BootApp Version mismatch: '{expected.Version}' vs. '{bootApp.Version}'");
                        }

                        if (bootApp.Released != expectedReleased)
                        {
                          sb.AppendLine($"BootApp Released mismatch: {expectedReleased} vs {bootApp.Released}");
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }

      if (sb.Length > 0)
      {
        throw new TestFailedException(sb.ToString());
      }
    }

    private static bool VersionsDiffer(string first, IVersion second)
    {
      if (first == second?.ToString()) return false;
      if (string.IsNullOrEmpty(first) && EmptyVersion.Equals(second)) return false;
      return true;
    }


    /// <summary>
    /// Fills a new version object from APEnvironment in major, minor, build, revision order.
    /// </summary>
    public static IVersion NewVersion(int major, int minor, int build, int revision)
    {
      var version = APEnvironment.CreateVersionImpl();
      version.Major = major;
      version.Minor = minor;
      version.Build = build;
      version.Revision = revision;
      return version;
    }
  }
}
