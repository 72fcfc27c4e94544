/*
 * Sends read or unread flags for a batch of messages in one call, with the current session id.
 */
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Marks messages read or unread.
	/// </summary>
	public class SetMessagesFlagsInvoker : WSInvoker<WSResultOfBoolean>
	{
		private MessageFlagsInfo[] data;

		public SetMessagesFlagsInvoker(MessageFlagsInfo[] data)
		{
			this.data = data;
		}

		protected override WSResultOfBoolean Call(SeldeRelWS ws, string sessionId)
		{
			return ws.SetMessagesFlags(sessionId, data);
		}
	}
}
