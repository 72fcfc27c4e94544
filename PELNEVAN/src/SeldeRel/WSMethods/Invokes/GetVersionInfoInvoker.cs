using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Gets the newest add-in version and its files.
	/// </summary>
	public class GetVersionInfoInvoker : WSInvoker<WSResultOfVersionInfo>
	{
		public GetVersionInfoInvoker()
		{
		}

		protected override WSResultOfVersionInfo Call(SeldeRelWS ws, string sessionId)
		{
			return ws.GetVersionInfo(sessionId);
		}
	}
}
