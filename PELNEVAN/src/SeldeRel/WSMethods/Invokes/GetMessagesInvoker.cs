/*
 * Requests one page of a conversation's messages, chosen by navigation info, filter flags and
 * source flags, using the current session id.
 */
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Gets a page of a conversation's messages.
	/// </summary>
	public class GetMessagesInvoker : WSInvoker<WSResultOfMessagePagingData>
	{
		private long conversationId;
		private NavigationInfo navInfo;
		private MessageFilterFlags flags;
		private MessageSourceFlags source;

		/// <summary>
		/// Arguments are stored once so a retry after re-login in the base Invoke repeats the same
		/// request.
		/// </summary>
		public GetMessagesInvoker(long conversationId, NavigationInfo navInfo, MessageFilterFlags flags, MessageSourceFlags source)
		{
			this.conversationId = conversationId;
			this.navInfo = navInfo;
			this.flags = flags;
			this.source = source;
		}

		protected override WSResultOfMessagePagingData Call(SeldeRelWS ws, string sessionId)
		{
			return ws.GetMessages(sessionId, conversationId, navInfo, flags, source);
		}
	}
}
