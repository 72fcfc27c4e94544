using System;
using System.IO;
using System.Linq;
using System.Threading;
using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.CodeSearchWS;
using PELNEVAN.Infra.AutoUpdate;
using SeldeRel.WSMethods;
using Xunit;

namespace PELNEVAN.Tests
{
	/// <summary>
	/// The web-service jobs through WSUtils against the SeldeRelWS replacement.
	/// </summary>
	public class WSUtilsTests
	{
		private static WSUtils WS { get { return WSUtils.Inst; } }

		private static SeldeRelWS.Service StartAndLogin(string user)
		{
			SeldeRelWS.Service service = WSServer.Start("ann:pw", "bob:pw");
			Login(user);
			return service;
		}

		private static void Login(string user)
		{
			Assert.Equal(0, WS.CreateSession(user, "pw").ErrorCode);
		}

		private static CodeRequest Request(string title)
		{
			CodeRequest cr = new CodeRequest { Title = title, Description = "please", Categories = new[] { 101 } };
			Assert.Equal(0, WS.CreateCodeRequest(ref cr).ErrorCode);
			return cr;
		}

		[Fact]
		public void Login_RefusesWrongPassword_KeepsSessionOfRightOne()
		{
			WSServer.Start("ann:pw");
			int created = 0;
			EventHandler h = (s, e) => created++;
			WS.SessionCreated += h;
			try
			{
				WSResultOfLoginData bad = WS.CreateSession("ann", "nope");
				Assert.Equal(1, bad.ErrorCode);
				Assert.Null(Common.Inst.LoginInfo);

				WSResultOfLoginData ok = WS.CreateSession("ann", "pw");
				Assert.Equal(0, ok.ErrorCode);
				Assert.Equal(ok.Data.SessionId, Common.Inst.SessionId);
				Assert.Equal("ann", Common.Inst.LoginInfo.UserName);
				Assert.Equal(1, created);
			}
			finally
			{
				WS.SessionCreated -= h;
			}
		}

		[Fact]
		public void Search_FindsUploadedCode_ByTextAndCategory()
		{
			StartAndLogin("ann");
			string code = "File.ReadAllText(path)";
			string md5 = PELNEVAN.Infra.IO.File.GetMD5HashOfText(code);
			Assert.False(WS.CodeExists(md5));
			UploadCodeResult up = WS.UploadCode("Read file", code, "io text", new[] { 201 }, new[] { new CodeReference { Name = "System", Version = "4.0.0.0" } });
			Assert.Equal(0, up.ErrorCode);
			WS.UploadCode("Ping", "new Ping().Send(host)", "net", new[] { 202 }, null);
			Assert.True(WS.CodeExists(md5));

			Assert.Equal(new[] { "Read file" }, WS.SeldeRel("readalltext", null).Data.Select(h => h.Name));
			Assert.Equal(new[] { "Ping" }, WS.SeldeRel("", new[] { 202 }).Data.Select(h => h.Name));
			Assert.Equal(2, WS.SeldeRel(null, new[] { 2 }).Data.Length); // group 2 = its categories
			Assert.Empty(WS.SeldeRel("ping", new[] { 1 }).Data);

			WSResultOfCodeData got = WS.GetCode(up.Data);
			Assert.Equal(code, got.Data.Text);
			Assert.Equal("System", got.Data.References[0].Name);
		}

		private static UserFavorite[] Favorites()
		{
			UserFavorite[] items = null;
			ManualResetEvent done = new ManualResetEvent(false);
			GetFavoritesCompletedEventHandler h = (s, e) => { items = e.Result.Data.Items; done.Set(); };
			WS.GetFavoritesCompleted += h;
			WS.GetFavoritesAsync(10, 0, true, null);
			Assert.True(done.WaitOne(5000));
			WS.GetFavoritesCompleted -= h;
			return items;
		}

		[Fact]
		public void Favorites_AddListRemove()
		{
			StartAndLogin("ann");
			string id = WS.UploadCode("Sort", "Array.Sort(a)", "", null, null).Data;
			UserFavorite fav = WS.AddToFavorites(id).Data;
			Assert.Equal("Sort", fav.Name);
			Assert.Equal(new[] { fav.Id }, Favorites().Select(f => f.Id));
			Assert.True(WS.RemoveFavorites(new[] { fav.Id }).Data);
			Assert.Empty(Favorites());
		}

		[Fact]
		public void CodeRequests_CreateAndPage()
		{
			StartAndLogin("ann");
			long[] ids = Enumerable.Range(1, 5).Select(i => Request("req" + i).Id).ToArray();
			Assert.True(ids[0] > 0);

			CodeRequestPagingData p1 = WS.GetCodeRequest(2, 0, true, null).Data;
			Assert.Equal(ids.Take(2), p1.Items.Select(r => r.Id));
			Assert.True(p1.HasMore);
			Assert.False(p1.HasLess);
			Assert.Equal("ann", p1.Items[0].UserName);

			CodeRequestPagingData p3 = WS.GetCodeRequest(2, ids[3], true, null).Data;
			Assert.Equal(new[] { ids[4] }, p3.Items.Select(r => r.Id));
			Assert.False(p3.HasMore);
			Assert.True(p3.HasLess);

			CodeRequestPagingData back = WS.GetCodeRequest(2, ids[4], false, null).Data;
			Assert.Equal(ids.Skip(2).Take(2), back.Items.Select(r => r.Id));
			Assert.True(back.HasMore && back.HasLess);

			Assert.Equal(new[] { ids[2] }, WS.GetCodeRequest(10, 0, true, "req3").Data.Items.Select(r => r.Id));
		}

		[Fact]
		public void BidJob_Accepts_Then10OnRepeat()
		{
			StartAndLogin("ann");
			CodeRequest cr = Request("parser");
			Login("bob");
			BidJobData bid = new BidJobData { RequestId = cr.Id, Comment = "I can", DueDate = DateTime.Today.AddDays(2), DueDateType = DueDateType.Estimated };
			WSResultOfCodeRequest first = WS.BidJob(bid);
			Assert.Equal(0, first.ErrorCode);
			Assert.Equal("parser", first.Data.Title);
			WSResultOfCodeRequest again = WS.BidJob(bid);
			Assert.Equal(10, again.ErrorCode);
			Assert.Equal(cr.Id, again.Data.Id);
		}

		[Fact]
		public void Messages_AddOpensConversation_GetPages()
		{
			StartAndLogin("ann");
			CodeRequest cr = Request("grid");
			Login("bob");
			AddMessageResponse first = WS.AddMessage(new TGMessage { RequestId = cr.Id, Subject = "Hi", Body = "I can help" }).Data;
			Assert.True(first.ConversationId > 0);
			long conv = WS.AddMessage(new TGMessage { RequestId = cr.Id, Body = "soon" }).Data.ConversationId;
			Assert.Equal(first.ConversationId, conv);

			Login("ann");
			MessageSession session = WS.GetCodeRequest(10, 0, true, null).Data.Items[0].Conversations.Single();
			Assert.Equal(conv, session.SessionId);
			WSResultOfAddMessageResponse reply = WS.AddMessage(new TGMessage { RequestId = cr.Id, SessionId = conv, Body = "ok" });
			Assert.Equal(0, reply.ErrorCode);

			MessagePagingData page = WS.GetMessages(new NavigationInfo { NumItems = 2, LastItem = 0, Forward = true }, conv, MessageFilterFlags.None, MessageSourceFlags.All).Data;
			Assert.Equal(new[] { "I can help", "soon" }, page.Items.Select(m => m.Body));
			Assert.True(page.HasMore);
			Assert.Equal("bob", page.Items[0].From);
			MessagePagingData rest = WS.GetMessages(new NavigationInfo { NumItems = 2, LastItem = page.Items[1].Id, Forward = true }, conv, MessageFilterFlags.None, MessageSourceFlags.All).Data;
			Assert.Equal(new[] { "ok" }, rest.Items.Select(m => m.Body));
		}

		[Fact]
		public void Update_ReplacesChangedFile_KeepsItOnHashMismatch()
		{
			SeldeRelWS.Service service = StartAndLogin("ann");
			string root = Path.Combine(Path.GetTempPath(), "wsupd" + Guid.NewGuid().ToString("N"));
			string update = Path.Combine(root, "update"), addin = Path.Combine(root, "addin");
			Directory.CreateDirectory(update);
			Directory.CreateDirectory(addin);
			try
			{
				File.WriteAllText(Path.Combine(update, "Addin.dll"), "new");
				File.WriteAllText(Path.Combine(update, "Same.txt"), "same");
				File.WriteAllText(Path.Combine(addin, "Addin.dll"), "old");
				File.WriteAllText(Path.Combine(addin, "Same.txt"), "same");
				service.UpdateDir = update;
				service.Version = "2.0.0.0";

				VersionInfo vi = WS.GetVersionInfo().Data;
				Assert.Equal("2.0.0.0", vi.Version);
				Assert.Equal(new[] { "Addin.dll", "Same.txt" }, vi.Files.Select(f => f.Name));
				File.WriteAllText(Path.Combine(update, "Addin.dll"), "tampered");
				new Updater(addin, "Addin.dll").DoUpdate(vi);
				Assert.Equal("old", File.ReadAllText(Path.Combine(addin, "Addin.dll")));

				new Updater(addin, "Addin.dll").DoUpdate(WS.GetVersionInfo().Data);
				Assert.Equal("tampered", File.ReadAllText(Path.Combine(addin, "Addin.dll")));
				Assert.Equal(new[] { "Addin.dll", "Same.txt" }, Directory.GetFileSystemEntries(addin).Select(Path.GetFileName).OrderBy(n => n));
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		[Fact]
		public void ExpiredSession_RenewedByOneRelogin()
		{
			SeldeRelWS.Service service = StartAndLogin("ann");
			string old = Common.Inst.SessionId;
			int expired = 0;
			EventHandler h = (s, e) => expired++;
			WS.SessionExpired += h;
			try
			{
				service.ExpireSession(old);
				WSResultOfCodeCategories res = WS.GetCategories();
				Assert.Equal(0, res.ErrorCode);
				Assert.Contains(res.Data.Categories, c => c.Name == "C#");
				Assert.NotEqual(old, Common.Inst.SessionId);

				// re-login refused: the caller hears SessionExpired and gets the code 2 result
				Common.Inst.LoginInfo.Pwd = "changed";
				service.ExpireSession(Common.Inst.SessionId);
				Assert.Equal(2, WS.GetCategories().ErrorCode);
				Assert.Equal(1, expired);
			}
			finally
			{
				WS.SessionExpired -= h;
			}
		}

		[Fact]
		public void ServerDown_GivesNullResult()
		{
			StartAndLogin("ann").Stop();
			Assert.Null(WS.GetCategories());
			Assert.True(WS.CodeExists("abc")); // unknown counts as existing
		}
	}
}
