// Stand-in for the automation server: the REST calls of the connector plug-in, answered from what
// was written to it (kept in memory): projects, their commits and blobs, the applications of the
// commits, boot applications, communication nodes and installed controllers. Every call but the sign-in needs the session
// cookie of a signed-in user (401 otherwise), the gateway tunnel (a WebSocket) too; the sign-in takes the user name and password given
// at the start, nothing else.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.UserAuthentication;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using Newtonsoft.Json;

namespace AutomationServer
{
    public sealed class StandInServer : HttpsServer
    {
        private const string AuthCookie = "zaldetor_authentication";

        public sealed class Blob
        {
            public byte[] Data;
            public BlobInformation Info;
        }

        public sealed class ServerProject
        {
            public ProjectModelBinding Binding;
            public readonly List<Commit> Commits = new List<Commit>();
            public readonly Dictionary<string, Blob> Blobs = new Dictionary<string, Blob>();
        }

        private readonly object _lock = new object();
        private readonly string _user, _password;
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        private long _lastId;

        public StandInServer(string user, string password)
        {
            _user = user;
            _password = password;
        }

        public Dictionary<long, ServerProject> Projects { get; } = new Dictionary<long, ServerProject>();

        public Dictionary<long, Application> Applications { get; } = new Dictionary<long, Application>();

        /// <summary>Boot applications by application id: their description and their archive.</summary>
        public Dictionary<long, Tuple<BootApplicationInfo, byte[]>> BootApplications { get; } = new Dictionary<long, Tuple<BootApplicationInfo, byte[]>>();

        public List<CommunicationNodeModelBinding> Nodes { get; } = new List<CommunicationNodeModelBinding>();

        /// <summary>The installed controllers by id.</summary>
        public Dictionary<long, InstalledPLCModelBinding> InstalledPlcs { get; } = new Dictionary<long, InstalledPLCModelBinding>();

        /// <summary>The requests answered, as "METHOD path status".</summary>
        public List<string> Log { get; } = new List<string>();

        protected override HttpResponse Handle(HttpRequest request)
        {
            HttpResponse response;
            lock (_lock)
                response = Answer(request);
            lock (Log)
                Log.Add($"{request.Method} {request.Path} {response.Status}");
            return response;
        }

        private HttpResponse Answer(HttpRequest r)
        {
            string route = r.Method + " " + r.Path;
            Match m;
            if (route == "POST api/db/token")
                return SignIn(r);
            // The tenant check (no sign-in): a client reads the server's certificate chain from its answer.
            if (route == "GET api/db/tenant-check")
                return Json(200, new { });
            string session = r.Cookie(AuthCookie);
            if (session == null || !_sessions.TryGetValue(session, out string user))
                return Text(401, "Not signed in.");
            if (route == "DELETE api/db/token")
            {
                _sessions.Remove(session);
                return Json(200, new { });
            }
            // Its one user may do everything: each right the connector asks about is granted (an answer
            // with no body: the client reads only its status).
            if (Match(route, @"^GET api/db/User/authorized/[^/]+$").Success)
                return new HttpResponse();
            if (route == "GET api/fs/project")
                return Json(200, Projects.Values.Select(p => View(p, r.Query.TryGetValue("withCommits", out string w) && bool.Parse(w))).ToList());
            if ((m = Match(route, @"^GET api/fs/project/(\d+)$")).Success)
                return Find(m, out ServerProject project) ? Json(200, View(project, true)) : NotFound("project");
            if (route == "POST api/fs/project")
                return AddProject(Read<ProjectModelBinding>(r));
            if ((m = Match(route, @"^GET api/fs/commit/(\d+)$")).Success)
                return Find(m, out ServerProject project) ? Json(200, project.Commits.Select(Simple).ToList()) : NotFound("project");
            if ((m = Match(route, @"^GET api/fs/commit/(\d+)/(\d+)$")).Success)
            {
                Commit commit = Find(m, out ServerProject project) ? project.Commits.FirstOrDefault(c => c.ID == long.Parse(m.Groups[2].Value)) : null;
                return commit == null ? NotFound("commit") : Json(200, commit);
            }
            if ((m = Match(route, @"^POST api/fs/commit/appmatches/(\d+)$")).Success)
                return Find(m, out ServerProject project) ? Json(200, AppMatches(project, Read<ApplicationMatches>(r))) : NotFound("project");
            if (route == "POST api/fs/commit")
                return AddCommit(Read<CommitProject>(r), user);
            if ((m = Match(route, @"^(GET|POST) api/fs/blobs/(\d+)/([A-Za-z0-9_-]+)(/info)?$")).Success)
                return BlobCall(r, m);
            if ((m = Match(route, @"^POST api/fs/source/bootapplication/([^/]+)/(\d+)/([^/]+)$")).Success)
                return AddBootApplication(r, m);
            if ((m = Match(route, @"^GET api/fs/source/bootapplication/(\d+)$")).Success)
                return BootApplications.TryGetValue(long.Parse(m.Groups[1].Value), out var boot) ? Json(200, boot.Item1) : NotFound("boot application");
            if ((m = Match(route, @"^GET api/db/projectapplication/by-id/(\d+)$")).Success)
                return Applications.TryGetValue(long.Parse(m.Groups[1].Value), out Application app) ? Json(200, app) : NotFound("application");
            // The gateway tunnel of a signed-in user: a WebSocket of the tunnel's protocol.
            if (route == "GET " + RemoteGateway.ApiGatewaySocketPath.TrimStart('/') && r.Headers.TryGetValue("Upgrade", out string upgrade) && upgrade.Equals("websocket", StringComparison.OrdinalIgnoreCase))
                return new HttpResponse { Status = 101, WebSocket = ServeGateway };
            if (route == "GET api/db/source/communication/nodes")
                return Json(200, Nodes);
            if (route == "POST api/db/source/communication/nodes")
                return AddNode(Read<CommunicationNodeModelBindingPost>(r));
            if ((m = Match(route, @"^(GET|PATCH) api/db/source/installation/plc/(\d+)$")).Success)
                return InstalledPlc(r, long.Parse(m.Groups[2].Value));
            return Text(404, "No such call: " + route);
        }

        private HttpResponse SignIn(HttpRequest r)
        {
            var login = Read<LoginModelBinding>(r);
            if (login?.username != _user || login.password != _password)
                return Text(401, "Wrong user name or password.");
            string token = Guid.NewGuid().ToString("N");
            _sessions[token] = login.username;
            var response = Json(200, new { });
            response.Headers.Add(new KeyValuePair<string, string>("Set-Cookie", AuthCookie + "=" + token + "; Path=/; HttpOnly"));
            return response;
        }

        private HttpResponse AddProject(ProjectModelBinding posted)
        {
            if (string.IsNullOrWhiteSpace(posted?.Name))
                return Text(400, "A project needs a name.");
            if (Projects.Values.Any(p => p.Binding.Name == posted.Name))
                return Text(400, "A project of this name exists.");
            var binding = new ProjectModelBinding { ID = ++_lastId, Name = posted.Name, ModifiedAt = DateTime.UtcNow };
            Projects[binding.ID] = new ServerProject { Binding = binding };
            return Json(201, View(Projects[binding.ID], false));
        }

        private HttpResponse AddCommit(CommitProject posted, string user)
        {
            if (!Projects.TryGetValue(posted.ProjectID, out ServerProject project))
                return NotFound("project");
            if (posted.SourceInfo?.BlobStoragePath == null || !project.Blobs.ContainsKey(posted.SourceInfo.BlobStoragePath.ToString()))
                return Text(400, "The commit's project file was not uploaded.");
            foreach (ProjectArchiveStorageRef item in posted.SourceInfo.ProjectArchiveStorageRefs ?? new List<ProjectArchiveStorageRef>())
                if (!project.Blobs.ContainsKey(item.BlobStoragePath.ToString()))
                    return Text(400, $"The archive item {item.ItemId} was not uploaded.");
            var commit = new Commit
            {
                ID = ++_lastId,
                Message = posted.Message,
                SourceInfo = posted.SourceInfo,
                Timestamp = DateTime.UtcNow,
                UserName = user,
                Project = View(project, false),
                PLCs = new List<PLC>(),
                Applications = new List<Application>()
            };
            void AddApplication(CommitApplication a, PLC plc, Guid parent)
            {
                var app = new Application
                {
                    ID = ++_lastId, ObjectGuid = a.ObjectGuid, Name = a.Name, Author = a.Author, Version = a.Version, Description = a.Description,
                    BuildChecksum = a.BuildChecksum, CommitID = commit.ID, ParentApplication = parent, PLCID = plc.ID, ProjectID = project.Binding.ID,
                    ModifiedAt = commit.Timestamp
                };
                Applications[app.ID] = app;
                commit.Applications.Add(app);
                plc.ApplicationIds.Add(app.ID);
                foreach (CommitApplication child in a.ChildApplications ?? new List<CommitApplication>())
                    AddApplication(child, plc, a.ObjectGuid);
            }
            void AddPlc(CommitPLC p, Guid parent)
            {
                var plc = new PLC { ID = ++_lastId, Name = p.Name, ObjectGuid = p.ObjectGuid, DeviceIdentification = p.DeviceIdentification, ParentPLC = parent, ModifiedAt = commit.Timestamp, ApplicationIds = new List<long>() };
                commit.PLCs.Add(plc);
                foreach (CommitApplication a in p.Applications ?? new List<CommitApplication>())
                    AddApplication(a, plc, Guid.Empty);
                foreach (CommitPLC child in p.ChildPLCs ?? new List<CommitPLC>())
                    AddPlc(child, p.ObjectGuid);
            }
            foreach (CommitPLC plc in posted.PLCs ?? new List<CommitPLC>())
                AddPlc(plc, Guid.Empty);
            project.Commits.Add(commit);
            project.Binding.ModifiedAt = commit.Timestamp;
            return Json(201, commit);
        }

        private static List<Commit> AppMatches(ServerProject project, ApplicationMatches matches) =>
            project.Commits.Where(c => c.Applications.Any(a => matches.CheckSumsByAppGuid.TryGetValue(a.ObjectGuid, out string sum) && sum == a.BuildChecksum)).ToList();

        private HttpResponse BlobCall(HttpRequest r, Match m)
        {
            if (!Projects.TryGetValue(long.Parse(m.Groups[2].Value), out ServerProject project))
                return NotFound("project");
            string hash = m.Groups[3].Value;
            bool info = m.Groups[4].Success;
            if (r.Method == "GET")
            {
                if (!project.Blobs.TryGetValue(hash, out Blob blob))
                    return NotFound("blob");
                if (info)
                    return Json(200, blob.Info);
                var response = new HttpResponse { ContentType = "application/octet-stream", Body = blob.Data };
                if (blob.Info.Compression.HasFlag(BlobCompression.GZip))
                    response.Headers.Add(new KeyValuePair<string, string>("Content-Encoding", "gzip"));
                return response;
            }
            if (info)
                return Text(405, "Blob information is read only.");
            var compression = r.Query.TryGetValue("compression", out string c) ? (BlobCompression)Enum.Parse(typeof(BlobCompression), c) : BlobCompression.None;
            byte[] raw = r.Body;
            if (compression.HasFlag(BlobCompression.GZip))
                using (var unzip = new GZipStream(new MemoryStream(r.Body), CompressionMode.Decompress))
                using (var buffer = new MemoryStream())
                {
                    unzip.CopyTo(buffer);
                    raw = buffer.ToArray();
                }
            if (ContentHash(raw) != hash)
                return Text(400, "The blob's content does not have the hash of its address.");
            var blobInfo = new BlobInformation
            {
                Name = hash, BlobId = hash, Compression = compression, StorageSize = r.Body.Length, Created = DateTime.UtcNow,
                Description = new BlobDescription { Kind = r.Query.TryGetValue("kind", out string kind) ? kind : null, OriginalFileName = r.Query.TryGetValue("originalfilename", out string name) ? name : null }
            };
            project.Blobs[hash] = new Blob { Data = r.Body, Info = blobInfo };
            return Json(201, blobInfo);
        }

        private HttpResponse AddBootApplication(HttpRequest r, Match m)
        {
            long appId = long.Parse(m.Groups[2].Value);
            if (!Applications.TryGetValue(appId, out Application app))
                return NotFound("application");
            string sha256;
            using (var sha = SHA256.Create())
                sha256 = BitConverter.ToString(sha.ComputeHash(r.Body)).Replace("-", "");
            if (!string.Equals(sha256, m.Groups[3].Value, StringComparison.OrdinalIgnoreCase))
                return Text(400, "The boot application does not have the hash of its address.");
            var info = new BootApplicationInfo
            {
                ID = ++_lastId, Name = m.Groups[1].Value, MetaCreated = DateTime.UtcNow, Version = app.Version, BuildChecksum = app.BuildChecksum,
                ProjectApplicationID = app.ID, ProjectID = app.ProjectID, ApplicationGuid = app.ObjectGuid
            };
            app.BootApplicationId = info.ID;
            BootApplications[appId] = Tuple.Create(info, r.Body);
            return Json(201, info);
        }

        /// <summary>The controllers (by PLC id) with a debug session open.</summary>
        public HashSet<long> DebugSessions { get; } = new HashSet<long>();

        /// <summary>
        /// The gateway tunnel: each request is answered with its request id. A debug session is opened
        /// (TriggerDebugSessionRequest) and closed (CloseDebugSessionRequest; one not open is refused); a ping
        /// and the handshake are answered; no controller is reached through the tunnel: the name service finds
        /// none, the other requests (channels) are refused.
        /// </summary>
        private async Task ServeGateway(System.Net.WebSockets.WebSocket socket)
        {
            var frames = new GatewayFrameSocket(socket);
            while (socket.State == System.Net.WebSockets.WebSocketState.Open)
            {
                AbstractGatewayMessage message = await frames.ReadFrameAsync(CancellationToken.None).ConfigureAwait(false);
                if (message is CloseMessage)
                {
                    await socket.CloseOutputAsync(System.Net.WebSockets.WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).ConfigureAwait(false);
                    return;
                }
                if (!(message is AbstractMessageWithId request) || message is AbstractAnyResponse)
                    continue;
                // Its list as the connector's reader makes one (a list of the declared type's own kind is written with no type name).
                AbstractFinalResponse answer = request is NameServiceResolveRequest ? new NameServiceResolveResponse { NodeInfo = new List<ServerGatewayNodeInfo>() } : (AbstractFinalResponse)new SimpleResponse();
                answer.RequestId = request.RequestId;
                lock (_lock)
                {
                    // The name service finds no controller: none is reached through the tunnel.
                    if (request is NameServiceResolveRequest)
                    {
                    }
                    else if (request is TriggerDebugSessionRequest trigger)
                        DebugSessions.Add(trigger.PlcId);
                    else if (request is CloseDebugSessionRequest close)
                    {
                        if (!DebugSessions.Remove(close.PlcId))
                            answer.SetError("No debug session is open for the controller " + close.PlcId + ".", RtsResult.ERR_DEBUG_SESSION_INACTIVE);
                    }
                    else if (!(request is GatewayPingRequest) && !(request is HandshakeRequest))
                        answer.SetError("No controller is reached through the stand-in's gateway tunnel.", RtsResult.ERR_NOTIMPLEMENTED);
                }
                lock (Log)
                    Log.Add("WS " + request.GetType().Name + " " + answer.RtsResult);
                await frames.SendFrameAsync(answer, CancellationToken.None).ConfigureAwait(false);
            }
        }

        /// <summary>Communication nodes that registered with the server before (gateways, edges), with their ids.</summary>
        public void AddNodes(IEnumerable<CommunicationNodeModelBinding> nodes)
        {
            lock (_lock)
                foreach (CommunicationNodeModelBinding node in nodes)
                {
                    Nodes.Add(node);
                    _lastId = Math.Max(_lastId, node.ID);
                }
        }

        /// <summary>Controllers installed before (registered with the server by their runtimes), with their ids.</summary>
        public void AddInstalledPlcs(IEnumerable<InstalledPLCModelBinding> plcs)
        {
            lock (_lock)
                foreach (InstalledPLCModelBinding plc in plcs)
                {
                    InstalledPlcs[plc.Id] = plc;
                    _lastId = Math.Max(_lastId, plc.Id);
                }
        }

        /// <summary>An installed controller; a patch changes the members it gives (not null), no other.</summary>
        private HttpResponse InstalledPlc(HttpRequest r, long id)
        {
            if (!InstalledPlcs.TryGetValue(id, out InstalledPLCModelBinding plc))
                return NotFound("installed PLC");
            if (r.Method == "PATCH")
                JsonConvert.PopulateObject(Encoding.UTF8.GetString(r.Body), plc, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace });
            return Json(200, plc);
        }

        private HttpResponse AddNode(CommunicationNodeModelBindingPost posted)
        {
            var node = JsonConvert.DeserializeObject<CommunicationNodeModelBinding>(JsonConvert.SerializeObject(posted));
            node.ID = ++_lastId;
            Nodes.Add(node);
            return Json(201, node);
        }

        /// <summary>The project as the server hands it out: with its commits or without.</summary>
        private static ProjectModelBinding View(ServerProject project, bool withCommits) => new ProjectModelBinding
        {
            ID = project.Binding.ID,
            Name = project.Binding.Name,
            ModifiedAt = project.Binding.ModifiedAt,
            Commits = withCommits ? project.Commits.ToList() : null
        };

        private static SimpleCommit Simple(Commit c) => new SimpleCommit { ID = c.ID, Message = c.Message, SourceInfo = c.SourceInfo, Timestamp = c.Timestamp, UserName = c.UserName, Project = c.Project };

        /// <summary>SHA-384 in the URL-safe Base64 alphabet: the address of a blob.</summary>
        public static string ContentHash(byte[] data)
        {
            using (var sha = SHA384.Create())
                return Convert.ToBase64String(sha.ComputeHash(data)).Replace('+', '-').Replace('/', '_');
        }

        private bool Find(Match m, out ServerProject project) => Projects.TryGetValue(long.Parse(m.Groups[1].Value), out project);

        private static Match Match(string route, string pattern) => Regex.Match(route, pattern);

        private static T Read<T>(HttpRequest r) => JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(r.Body));

        private static HttpResponse Json(int status, object value) =>
            new HttpResponse { Status = status, ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)) };

        private static HttpResponse Text(int status, string text) =>
            new HttpResponse { Status = status, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };

        private static HttpResponse NotFound(string what) => Text(404, "No such " + what + ".");
    }
}
