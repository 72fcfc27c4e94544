/*
 * Fetches the full body of the message with the given id, using the current session id.
 */
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Gets a message's body.
	/// </summary>
	public class GetMessageBodyInvoker : WSInvoker<WSResultOfString>
	{
		private long id;

		public GetMessageBodyInvoker(long id)
		{
			this.id = id;
		}

		protected override WSResultOfString Call(SeldeRelWS ws, string sessionId)
		{
			return ws.GetMessageBody(sessionId, id);
		}
	}
}
