using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.Settings;

namespace PELNEVAN.Tests
{
	/// <summary>
	/// Test helper: starts the SeldeRelWS replacement (stubs/SeldeRelWS) in-process on a free
	/// 127.0.0.1 port, points SettingsHelper.WSUrl at it and logs the add-in out
	/// (Common.Inst.LoginInfo = null). A new Start stops the previous service.
	/// The returned Service lets a test set Version/UpdateDir/IdleTimeout, ExpireSession(id), Stop().
	/// </summary>
	public static class WSServer
	{
		private static SeldeRelWS.Service current;

		/// <param name="users">"name:password" each</param>
		public static SeldeRelWS.Service Start(params string[] users)
		{
			if (current != null)
				current.Stop();
			current = SeldeRelWS.Service.Start(0, "1.0.0.0", null, users);
			SettingsHelper.WSUrl = current.Url;
			Common.Inst.LoginInfo = null;
			return current;
		}
	}
}
