/*
 * Searches shared code by filter text and category ids, returning item headers in Result, or null
 * on an exception.
 */
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Searches shared code by text and categories.
	/// </summary>
	public class SeldeRelInvoker : WSInvoker<WSResultOfArrayOfCodeItemHeader>
	{
		private string filter;
		private int[] categories;

		public SeldeRelInvoker(string filter, int[] categories)
		{
			this.filter = filter;
			this.categories = categories;
		}

		protected override WSResultOfArrayOfCodeItemHeader Call(SeldeRelWS ws, string sessionId)
		{
			return ws.SeldeRel(sessionId, filter, categories);
		}
	}
}
