using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Asks whether a code with this MD5 is already shared.
	/// </summary>
	public class CodeExistsInvoker : WSInvoker<WSResultOfBoolean>
	{
		private string hash;

		public CodeExistsInvoker(string hash)
		{
			this.hash = hash;
		}

		protected override WSResultOfBoolean Call(SeldeRelWS ws, string sessionId)
		{
			return ws.CodeExists(sessionId, hash);
		}
	}
}
