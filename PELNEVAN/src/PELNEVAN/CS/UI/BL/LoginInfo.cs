using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace PELNEVAN.CS.UI.BL
{
	/// <summary>
	/// The logged-in user: the server's login data and the credentials kept for re-login.
	/// </summary>
	public class LoginInfo
	{
		public LoginData LoginData { get; set; }
		public string UserName { get; set; }
		public string Pwd { get; set; }
	}
}
