using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Gets a shared code by its id.
	/// </summary>
	public class GetCodeInvoker : WSInvoker<WSResultOfCodeData>
	{
		private string codeGuid;

		public GetCodeInvoker(string codeGuid)
		{
			this.codeGuid = codeGuid;
		}

		protected override WSResultOfCodeData Call(SeldeRelWS ws, string sessionId)
		{
			return ws.GetCode(sessionId, codeGuid);
		}
	}
}
