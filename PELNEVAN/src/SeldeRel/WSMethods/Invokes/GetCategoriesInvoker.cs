/*
 * Fetches the code categories through the common invoker, which adds the session id and retries
 * after re-login.
 */
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Gets the code categories.
	/// </summary>
	public class GetCategoriesInvoker : WSInvoker<WSResultOfCodeCategories>
	{
		public GetCategoriesInvoker()
		{
		}

		protected override WSResultOfCodeCategories Call(SeldeRelWS ws, string sessionId)
		{
			return ws.GetCategories(sessionId);
		}
	}
}
