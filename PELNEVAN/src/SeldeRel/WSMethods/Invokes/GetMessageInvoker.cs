using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Gets one message, its body cut to bodyLength.
	/// </summary>
	public class GetMessageInvoker : WSInvoker<WSResultOfTGMessage>
	{
		private long id;
		private int bodyLength;

		public GetMessageInvoker(long id, int bodyLength)
		{
			this.id = id;
			this.bodyLength = bodyLength;
		}

		protected override WSResultOfTGMessage Call(SeldeRelWS ws, string sessionId)
		{
			return ws.GetMessage(sessionId, id, bodyLength);
		}
	}
}
