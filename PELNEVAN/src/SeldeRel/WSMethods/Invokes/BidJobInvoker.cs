/*
 * Stores the bid data; Invoke sends it with the current session id to the service's BidJob and
 * keeps the reply in Result.
 */
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Offers to do a code request.
	/// </summary>
	public class BidJobInvoker : WSInvoker<WSResultOfCodeRequest>
	{
		private BidJobData data;

		public BidJobInvoker(BidJobData data)
		{
			this.data = data;
		}

		protected override WSResultOfCodeRequest Call(SeldeRelWS ws, string sessionId)
		{
			return ws.BidJob(sessionId, data);
		}
	}
}
