// Replaces the SeldeRel web service: the service itself, data kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Serialization;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRelWS
{
	/// <summary>
	/// The web methods (same names and parameters as the client proxy) and what tests need to
	/// drive them. Error codes: 0 ok, 1 refused, 2 session expired, 10 already accepted by this user.
	/// </summary>
	public class Service
	{
		#region store
		private readonly Dictionary<string, string> users = new Dictionary<string, string>();
		private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
		private readonly Dictionary<string, DateTime> lastUse = new Dictionary<string, DateTime>();
		private readonly List<StoredCode> codes = new List<StoredCode>();
		private readonly List<KeyValuePair<string, UserFavorite>> favorites = new List<KeyValuePair<string, UserFavorite>>();
		private readonly List<CodeRequest> requests = new List<CodeRequest>();
		private readonly List<Conversation> conversations = new List<Conversation>();
		private readonly List<TGMessage> messages = new List<TGMessage>();
		private readonly HashSet<string> bids = new HashSet<string>();
		private readonly CodeCategories categories;
		private long lastId;
		private SoapListener listener;
		#endregion

		#region start, stop, test hooks
		/// <summary>
		/// http://127.0.0.1:PORT/SeldeRelWS.asmx
		/// </summary>
		public string Url { get; private set; }

		/// <summary>
		/// Newest add-in version (LoginData.ProductVersion, VersionInfo.Version).
		/// </summary>
		public string Version { get; set; }

		/// <summary>
		/// Folder whose files make the update (VersionInfo.Files); null = none.
		/// </summary>
		public string UpdateDir { get; set; }

		/// <summary>
		/// A session unused for longer expires.
		/// </summary>
		public TimeSpan IdleTimeout { get; set; }

		/// <summary>
		/// Starts the service on 127.0.0.1:port (0 = a free port); users are "name:password".
		/// </summary>
		public static Service Start(int port, string version, string updateDir, params string[] users)
		{
			if (port == 0)
			{
				TcpListener free = new TcpListener(IPAddress.Loopback, 0);
				free.Start();
				port = ((IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
			}
			Service s = new Service(version, updateDir, users);
			s.listener = new SoapListener(s, port);
			s.Url = "http://127.0.0.1:" + port + "/SeldeRelWS.asmx";
			return s;
		}

		private Service(string version, string updateDir, string[] users)
		{
			Version = version;
			UpdateDir = updateDir == null ? null : Path.GetFullPath(updateDir);
			IdleTimeout = TimeSpan.FromMinutes(20);
			foreach (string u in users)
			{
				int i = u.IndexOf(':');
				this.users[u.Substring(0, i)] = u.Substring(i + 1);
			}
			string file = Path.Combine(Path.GetDirectoryName(typeof(Service).Assembly.Location), "categories.xml");
			using (FileStream fs = File.OpenRead(file))
			{
				categories = (CodeCategories)new XmlSerializer(typeof(CodeCategories), new XmlRootAttribute("CodeCategories") { Namespace = "http://tempuri.org/" }).Deserialize(fs);
			}
		}

		public void Stop()
		{
			listener.Stop();
		}

		/// <summary>
		/// Ends a session as an idle timeout would.
		/// </summary>
		public void ExpireSession(string sessionId)
		{
			lock (this)
			{
				sessions.Remove(sessionId);
			}
		}

		/// <summary>
		/// Path of update file id for a valid session, else null.
		/// </summary>
		internal string DownloadPath(string id, string sessionId)
		{
			lock (this)
			{
				long n;
				string[] files = UpdateFiles();
				if (User(sessionId) == null || !long.TryParse(id, out n) || n < 1 || n > files.Length)
					return null;
				return files[n - 1];
			}
		}
		#endregion

		#region sessions
		public WSResultOfLoginData CreateSession(string user, string pwd, EnvironmentInfo environmentInfo)
		{
			string known;
			if (user == null || !users.TryGetValue(user, out known) || known != pwd)
				return Fail<WSResultOfLoginData>(1, "Wrong user name or password");
			string id = Guid.NewGuid().ToString();
			sessions[id] = user;
			lastUse[id] = DateTime.Now;
			return new WSResultOfLoginData { Data = new LoginData { SessionId = id, UserName = user, ProductVersion = Version } };
		}

		public WSResultOfVersionInfo GetVersionInfo(string sessionId)
		{
			if (User(sessionId) == null)
				return Expired<WSResultOfVersionInfo>();
			string[] files = UpdateFiles();
			VersionInfo vi = new VersionInfo { Version = Version, SourceURL = Url + "/Download", Files = new VersionFileInfo[files.Length] };
			for (int i = 0; i < files.Length; i++)
			{
				string name = files[i].Substring(UpdateDir.Length).TrimStart('/', '\\');
				vi.Files[i] = new VersionFileInfo { Id = i + 1, Name = name, Hash = PELNEVAN.Infra.IO.File.GetMD5Hash(files[i]) };
			}
			return new WSResultOfVersionInfo { Data = vi };
		}

		public WSResultOfCodeCategories GetCategories(string sessionId)
		{
			if (User(sessionId) == null)
				return Expired<WSResultOfCodeCategories>();
			return new WSResultOfCodeCategories { Data = categories };
		}
		#endregion

		#region code
		public UploadCodeResult UploadCode(string sessionId, string name, string code, string labels, int[] categories, CodeReference[] refs)
		{
			string user = User(sessionId);
			if (user == null)
				return Expired<UploadCodeResult>();
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(code))
				return Fail<UploadCodeResult>(1, "Name and code are required");
			string id = Guid.NewGuid().ToString();
			codes.Add(new StoredCode
			{
				Hash = PELNEVAN.Infra.IO.File.GetMD5HashOfText(code),
				Header = new CodeItemHeader { Id = id, Name = name, Labels = labels, Author = user, Categories = categories },
				Data = new CodeData { Id = id, Name = name, Text = code, References = refs }
			});
			return new UploadCodeResult { Data = id };
		}

		/// <summary>
		/// Hash = MD5 of the code's UTF-8 text, hex.
		/// </summary>
		public WSResultOfBoolean CodeExists(string sessionId, string hash)
		{
			if (User(sessionId) == null)
				return Expired<WSResultOfBoolean>();
			return new WSResultOfBoolean { Data = codes.Exists(c => string.Equals(c.Hash, hash, StringComparison.OrdinalIgnoreCase)) };
		}

		/// <summary>
		/// Codes whose name, labels or text hold every word of filter and, when categories are
		/// given (a group id stands for its categories), share one of them.
		/// </summary>
		public WSResultOfArrayOfCodeItemHeader SeldeRel(string sessionId, string filter, int[] categories)
		{
			if (User(sessionId) == null)
				return Expired<WSResultOfArrayOfCodeItemHeader>();
			HashSet<int> wanted = Expand(categories);
			string[] words = (filter ?? "").ToLowerInvariant().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			return new WSResultOfArrayOfCodeItemHeader
			{
				Data = codes.Where(c => words.All(w => (c.Header.Name + " " + c.Header.Labels + " " + c.Data.Text).ToLowerInvariant().Contains(w))
					&& (wanted.Count == 0 || Expand(c.Header.Categories).Overlaps(wanted))).Select(c => c.Header).ToArray()
			};
		}

		public WSResultOfCodeData GetCode(string sessionId, string codeGuid)
		{
			if (User(sessionId) == null)
				return Expired<WSResultOfCodeData>();
			StoredCode code = codes.Find(c => c.Data.Id == codeGuid);
			return code == null ? Fail<WSResultOfCodeData>(1, "Unknown code") : new WSResultOfCodeData { Data = code.Data };
		}
		#endregion

		#region favorites
		public WSResultOfUserFavorite AddToFavorites(string sessionId, string codeGuid)
		{
			string user = User(sessionId);
			if (user == null)
				return Expired<WSResultOfUserFavorite>();
			StoredCode code = codes.Find(c => c.Data.Id == codeGuid);
			if (code == null)
				return Fail<WSResultOfUserFavorite>(1, "Unknown code");
			UserFavorite fav = favorites.Where(f => f.Key == user && f.Value.CodeId == codeGuid).Select(f => f.Value).FirstOrDefault();
			if (fav == null)
			{
				fav = new UserFavorite { Id = ++lastId, CodeId = codeGuid, Name = code.Data.Name };
				favorites.Add(new KeyValuePair<string, UserFavorite>(user, fav));
			}
			return new WSResultOfUserFavorite { Data = fav };
		}

		/// <summary>
		/// Data = whether any of the user's favourites was removed.
		/// </summary>
		public WSResultOfBoolean RemoveFavorites(string sessionId, long[] ids)
		{
			string user = User(sessionId);
			if (user == null)
				return Expired<WSResultOfBoolean>();
			int n = favorites.RemoveAll(f => f.Key == user && ids != null && ids.Contains(f.Value.Id));
			return new WSResultOfBoolean { Data = n > 0 };
		}

		public WSResultOfUserFavoritePagingData GetFavorites(string sessionId, int numItems, long lastItem, bool forward, string filter)
		{
			string user = User(sessionId);
			if (user == null)
				return Expired<WSResultOfUserFavoritePagingData>();
			UserFavoritePagingData data = new UserFavoritePagingData();
			bool more, less;
			data.Items = Page(favorites.Where(f => f.Key == user && Matches(f.Value.Name, filter)).Select(f => f.Value), f => f.Id, numItems, lastItem, forward, out more, out less);
			data.HasMore = more;
			data.HasLess = less;
			return new WSResultOfUserFavoritePagingData { Data = data };
		}
		#endregion

		#region code requests
		/// <summary>
		/// Stores the request; Id, UserName, Created (and DisplayName when empty) are set and
		/// returned in cr. Data = the new id.
		/// </summary>
		public WSResultOfString CreateCodeRequest(string sessionId, ref CodeRequest cr)
		{
			string user = User(sessionId);
			if (user == null)
				return Expired<WSResultOfString>();
			if (cr == null || string.IsNullOrEmpty(cr.Title))
				return Fail<WSResultOfString>(1, "A title is required");
			cr.Id = ++lastId;
			cr.UserName = user;
			cr.Created = DateTime.Now;
			cr.Conversations = null;
			if (string.IsNullOrEmpty(cr.DisplayName))
				cr.DisplayName = cr.Title;
			requests.Add(cr);
			return new WSResultOfString { Data = cr.Id.ToString() };
		}

		/// <summary>
		/// All requests whose title or description holds filter, each with the conversations
		/// the user takes part in.
		/// </summary>
		public WSResultOfCodeRequestPagingData GetCodeRequest(string sessionId, int numItems, long lastItem, bool forward, string filter)
		{
			string user = User(sessionId);
			if (user == null)
				return Expired<WSResultOfCodeRequestPagingData>();
			CodeRequestPagingData data = new CodeRequestPagingData();
			bool more, less;
			data.Items = Page(requests.Where(r => Matches(r.Title + " " + r.Description, filter)).Select(r => View(r, user)), r => r.Id, numItems, lastItem, forward, out more, out less);
			data.HasMore = more;
			data.HasLess = less;
			return new WSResultOfCodeRequestPagingData { Data = data };
		}

		/// <summary>
		/// The user offers to do the request: 1 for an unknown or own request, 10 when this user
		/// already accepted it (request still returned).
		/// </summary>
		public WSResultOfCodeRequest BidJob(string sessionId, BidJobData data)
		{
			string user = User(sessionId);
			if (user == null)
				return Expired<WSResultOfCodeRequest>();
			CodeRequest cr = data == null ? null : requests.Find(r => r.Id == data.RequestId);
			if (cr == null || cr.UserName == user)
				return Fail<WSResultOfCodeRequest>(1, "Unknown request or own request");
			WSResultOfCodeRequest res = new WSResultOfCodeRequest { Data = View(cr, user) };
			if (!bids.Add(cr.Id + ":" + user))
			{
				res.ErrorCode = 10;
				res.Message = "Already accepted";
			}
			return res;
		}
		#endregion

		#region messages
		/// <summary>
		/// SessionId 0: a helper's message opens (or reuses) the helper's conversation on the request.
		/// </summary>
		public WSResultOfAddMessageResponse AddMessage(string sessionId, TGMessage message)
		{
			string user = User(sessionId);
			if (user == null)
				return Expired<WSResultOfAddMessageResponse>();
			CodeRequest cr = message == null ? null : requests.Find(r => r.Id == message.RequestId);
			if (cr == null)
				return Fail<WSResultOfAddMessageResponse>(1, "Unknown request");
			Conversation conv;
			if (message.SessionId == 0 && cr.UserName != user)
			{
				conv = conversations.Find(c => c.RequestId == cr.Id && c.Helper == user);
				if (conv == null)
				{
					conv = new Conversation { Id = ++lastId, RequestId = cr.Id, Helper = user };
					conversations.Add(conv);
				}
			}
			else
			{
				conv = Party(message.SessionId, user);
				if (conv == null || conv.RequestId != cr.Id)
					return Fail<WSResultOfAddMessageResponse>(1, "Unknown conversation");
			}
			messages.Add(new TGMessage { Id = ++lastId, SessionId = conv.Id, RequestId = cr.Id, Subject = message.Subject, Body = message.Body, From = user, Date = DateTime.Now });
			return new WSResultOfAddMessageResponse { Data = new AddMessageResponse { MessageId = lastId, ConversationId = conv.Id } };
		}

		/// <summary>
		/// A page of the conversation's messages; source picks sent/received ones. navInfo null = all.
		/// </summary>
		public WSResultOfMessagePagingData GetMessages(string sessionId, long conversationId, NavigationInfo navInfo, MessageFilterFlags flags, MessageSourceFlags source)
		{
			string user = User(sessionId);
			if (user == null)
				return Expired<WSResultOfMessagePagingData>();
			if (Party(conversationId, user) == null)
				return Fail<WSResultOfMessagePagingData>(1, "Unknown conversation");
			NavigationInfo nav = navInfo ?? new NavigationInfo { Forward = true };
			MessagePagingData data = new MessagePagingData();
			bool more, less;
			data.Items = Page(messages.Where(m => m.SessionId == conversationId
				&& (source & (m.From == user ? MessageSourceFlags.Sent : MessageSourceFlags.Received)) != 0), m => m.Id, nav.NumItems, nav.LastItem, nav.Forward, out more, out less);
			data.HasMore = more;
			data.HasLess = less;
			return new WSResultOfMessagePagingData { Data = data };
		}
		#endregion

		#region helpers
		/// <summary>
		/// The session's user, null when unknown or idle too long (the session then ends).
		/// </summary>
		private string User(string sessionId)
		{
			string user;
			if (sessionId == null || !sessions.TryGetValue(sessionId, out user))
				return null;
			if (DateTime.Now - lastUse[sessionId] > IdleTimeout)
			{
				sessions.Remove(sessionId);
				return null;
			}
			lastUse[sessionId] = DateTime.Now;
			return user;
		}

		private static T Fail<T>(int code, string message) where T : WSResult, new()
		{
			return new T { ErrorCode = code, Message = message };
		}

		private static T Expired<T>() where T : WSResult, new()
		{
			return Fail<T>(2, "Session expired");
		}

		private static bool Matches(string text, string filter)
		{
			return string.IsNullOrEmpty(filter) || (text ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// The ids with each group id replaced by its categories' ids.
		/// </summary>
		private HashSet<int> Expand(int[] ids)
		{
			HashSet<int> set = new HashSet<int>();
			foreach (int id in ids ?? new int[0])
			{
				set.Add(id);
				set.UnionWith(categories.Categories.Where(c => c.GroupId == id).Select(c => c.Id));
			}
			return set;
		}

		/// <summary>
		/// Items by id ascending: forward = up to num after last (0 = first page), else up to num
		/// just before last (0 = last page); num 0 or less = all.
		/// </summary>
		private static T[] Page<T>(IEnumerable<T> all, Func<T, long> id, int num, long last, bool forward, out bool hasMore, out bool hasLess)
		{
			List<T> list = all.OrderBy(id).ToList();
			List<T> sel = list.Where(x => forward ? id(x) > last : (last <= 0 || id(x) < last)).ToList();
			if (num > 0 && sel.Count > num)
				sel = forward ? sel.GetRange(0, num) : sel.GetRange(sel.Count - num, num);
			long lo = sel.Count > 0 ? id(sel[0]) : last, hi = sel.Count > 0 ? id(sel[sel.Count - 1]) : last;
			hasMore = list.Exists(x => id(x) > hi);
			hasLess = list.Exists(x => id(x) < lo);
			return sel.ToArray();
		}

		private Conversation Party(long conversationId, string user)
		{
			Conversation c = conversations.Find(x => x.Id == conversationId);
			return c != null && (c.Helper == user || requests.Exists(r => r.Id == c.RequestId && r.UserName == user)) ? c : null;
		}

		/// <summary>
		/// A copy of the request with the conversations the user takes part in.
		/// </summary>
		private CodeRequest View(CodeRequest cr, string user)
		{
			return new CodeRequest
			{
				Id = cr.Id, Title = cr.Title, Description = cr.Description, Categories = cr.Categories,
				UserName = cr.UserName, DisplayName = cr.DisplayName, Created = cr.Created,
				Conversations = conversations.Where(c => c.RequestId == cr.Id && (c.Helper == user || cr.UserName == user))
					.Select(c => new MessageSession { SessionId = c.Id, Items = messages.Where(m => m.SessionId == c.Id).ToArray() }).ToArray()
			};
		}

		private string[] UpdateFiles()
		{
			if (UpdateDir == null || !Directory.Exists(UpdateDir))
				return new string[0];
			string[] files = Directory.GetFiles(UpdateDir, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			return files;
		}
		#endregion
	}
}
