using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Creates a code request; the server's Id, UserName, DisplayName and Created are copied
	/// back into the caller's object.
	/// </summary>
	public class CreateCodeRequestInvoker : WSInvoker<WSResultOfString>
	{
		private CodeRequest cr;

		public CreateCodeRequestInvoker(ref CodeRequest cr)
		{
			this.cr = cr;
		}

		protected override WSResultOfString Call(SeldeRelWS ws, string sessionId)
		{
			CodeRequest sent = cr;
			WSResultOfString res = ws.CreateCodeRequest(sessionId, ref sent);
			if (sent != null && cr != null)
			{
				cr.Id = sent.Id;
				cr.UserName = sent.UserName;
				cr.DisplayName = sent.DisplayName;
				cr.Created = sent.Created;
			}
			return res;
		}
	}
}
