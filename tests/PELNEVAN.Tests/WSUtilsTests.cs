/*
 * Runs WSUtils against a fresh in-process service in each test. Each test logs in through
 * StartAndLogin, then drives the update, session-renewal or stopped-server path through the
 * WSUtils singleton and the session state held in Common.Inst.
 */
using System;
using System.IO;
using System.Linq;
using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.CodeSearchWS;
using PELNEVAN.Infra.AutoUpdate;
using SeldeRel.WSMethods;
using Xunit;

namespace PELNEVAN.Tests
{
	/// <summary>
	/// WSUtils' update, session-renewal and server-down paths against the SeldeRelWS replacement.
	/// </summary>
	public class WSUtilsTests
	{
		private static WSUtils WS { get { return WSUtils.Inst; } }

		/// <summary>
		/// Only the account ann with password pw exists, so any other user fails the ErrorCode 0
		/// assertion.
		/// </summary>
		private static SeldeRelWS.Service StartAndLogin(string user)
		{
			SeldeRelWS.Service service = WSServer.Start("ann:pw");
			Assert.Equal(0, WS.CreateSession(user, "pw").ErrorCode);
			return service;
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
				// The version info was read before this write, so its description of Addin.dll no
				// longer matches the file now served; the update must report failure and leave the
				// old file in place.
				File.WriteAllText(Path.Combine(update, "Addin.dll"), "tampered");
				Updater failing = new Updater(addin, "Addin.dll");
				string status = null;
				failing.StatusChanged += (s, e) => status = e.Status;
				failing.DoUpdate(vi);
				Assert.Equal("old", File.ReadAllText(Path.Combine(addin, "Addin.dll")));
				Assert.StartsWith("update failed", status);

				// Fresh version info matches the files now served, so this update goes through,
				// and the addin folder ends with exactly the two served names.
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
				// WSUtils renews the expired session by logging in again with the stored
				// credentials, so the call succeeds under a new session id without raising
				// SessionExpired.
				service.ExpireSession(old);
				WSResultOfCodeCategories res = WS.GetCategories();
				Assert.Equal(0, res.ErrorCode);
				Assert.Contains(res.Data.Categories, c => c.Name == "C#");
				Assert.NotEqual(old, Common.Inst.SessionId);

				// re-login refused: the caller hears SessionExpired and gets the code 2 result
				Common.Inst.LoginInfo.Pwd = "changed";
				service.ExpireSession(Common.Inst.SessionId);
				Assert.Equal(2, WS.GetCategories().ErrorCode);
				// The count covers the whole test, so the successful renewal above raised no
				// event; only the refused re-login did.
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
			// The login succeeds first, so the calls below fail only because the server no longer
			// answers.
			StartAndLogin("ann").Stop();
			Assert.Null(WS.GetCategories());
			Assert.True(WS.CodeExists("abc")); // unknown counts as existing
		}
	}
}
