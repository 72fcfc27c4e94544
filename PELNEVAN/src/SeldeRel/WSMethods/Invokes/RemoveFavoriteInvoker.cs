/*
 * Removes the favourites whose ids are given, in one call, with the current session id.
 */
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Removes favourites by id.
	/// </summary>
	public class RemoveFavoriteInvoker : WSInvoker<WSResultOfBoolean>
	{
		private long[] ids;

		public RemoveFavoriteInvoker(long[] ids)
		{
			this.ids = ids;
		}

		protected override WSResultOfBoolean Call(SeldeRelWS ws, string sessionId)
		{
			return ws.RemoveFavorites(sessionId, ids);
		}
	}
}
