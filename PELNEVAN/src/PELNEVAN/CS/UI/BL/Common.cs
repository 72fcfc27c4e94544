using System;
using System.Windows.Forms;
using PELNEVAN.CS.UI.CodeSearchWS;
using SeldeRel.WSMethods;

namespace PELNEVAN.CS.UI.BL
{
	/// <summary>
	/// State shared by the whole add-in: login, environment, add-in path and categories.
	/// </summary>
	public class Common
	{
		#region constructors
		private static Common inst = null;
		private static object instLocker = new object();
		/// <summary>
		/// Double-checked lazy singleton, as WSUtils.Inst.
		/// </summary>
		public static Common Inst
		{
			get
			{
				if (inst == null)
				{
					lock (instLocker)
					{
						if (inst == null)
						{
							inst = new Common();
						}
					}
				}
				return inst;
			}
		}

		private Common()
		{
		}
		#endregion

		#region properties
		/// <summary>
		/// Login of the current user; null until a session was created.
		/// </summary>
		public LoginInfo LoginInfo { get; set; }

		/// <summary>
		/// Id of the current session, null when not logged in.
		/// </summary>
		public string SessionId
		{
			get
			{
				if (LoginInfo != null && LoginInfo.LoginData != null)
					return LoginInfo.LoginData.SessionId;
				return null;
			}
		}

		/// <summary>
		/// Add-in and host versions, set by Connect and sent at login.
		/// </summary>
		public EnvironmentInfo EnvironmentInfo { get; set; }

		/// <summary>
		/// Full path of the add-in assembly, set by Connect.
		/// </summary>
		public string AddinPath { get; set; }

		private CodeCategories categories;
		/// <summary>
		/// Code categories, fetched from the web service the first time they are asked for.
		/// </summary>
		public CodeCategories Categories
		{
			get
			{
				if (categories == null)
				{
					WSResultOfCodeCategories res = WSUtils.Inst.GetCategories();
					if (res != null && res.ErrorCode == 0)
						categories = res.Data;
				}
				return categories;
			}
		}
		#endregion

		/// <summary>
		/// Shows an information box titled "PELNEVAN - Code Search".
		/// </summary>
		public static void ShowMessage(string text)
		{
			MessageBox.Show(text, "PELNEVAN - Code Search", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
