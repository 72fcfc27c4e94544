/*
 * Requests one page of the user's code requests, passing the stored paging values and filter with
 * the current session id.
 */
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Gets a page of the user's code requests.
	/// </summary>
	public class GetCodeRequestInvoker : WSInvoker<WSResultOfCodeRequestPagingData>
	{
		private int numItems;
		private long lastItem;
		private bool forward;
		private string filter;

		/// <summary>
		/// Values are kept unchanged so a retry after re-login in Invoke sends the same page
		/// request.
		/// </summary>
		public GetCodeRequestInvoker(int numItems, long lastItem, bool forward, string filter)
		{
			this.numItems = numItems;
			this.lastItem = lastItem;
			this.forward = forward;
			this.filter = filter;
		}

		protected override WSResultOfCodeRequestPagingData Call(SeldeRelWS ws, string sessionId)
		{
			return ws.GetCodeRequest(sessionId, numItems, lastItem, forward, filter);
		}
	}
}
