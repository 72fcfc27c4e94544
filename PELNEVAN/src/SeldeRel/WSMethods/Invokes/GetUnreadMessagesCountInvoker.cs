/*
 * Asks the server for the unread message counts, passing the delta flag unchanged with the current
 * session id.
 */
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Gets the unread message counts.
	/// </summary>
	public class GetUnreadMessagesCountInvoker : WSInvoker<WSResultOfArrayOfInt64>
	{
		private bool delta;

		public GetUnreadMessagesCountInvoker(bool delta)
		{
			this.delta = delta;
		}

		protected override WSResultOfArrayOfInt64 Call(SeldeRelWS ws, string sessionId)
		{
			return ws.GetUnreadMessagesCount(sessionId, delta);
		}
	}
}
