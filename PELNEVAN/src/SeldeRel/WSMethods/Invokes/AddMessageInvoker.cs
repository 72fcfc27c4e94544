/*
 * Stores one message when constructed; Invoke later sends it to the service's AddMessage with the
 * current session id.
 */
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Adds a message to a request's conversation.
	/// </summary>
	public class AddMessageInvoker : WSInvoker<WSResultOfAddMessageResponse>
	{
		private TGMessage message;

		public AddMessageInvoker(TGMessage message)
		{
			this.message = message;
		}

		/// <summary>
		/// Runs a second time after a re-login, sending the same stored message again.
		/// </summary>
		protected override WSResultOfAddMessageResponse Call(SeldeRelWS ws, string sessionId)
		{
			return ws.AddMessage(sessionId, message);
		}
	}
}
