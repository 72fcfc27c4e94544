using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Adds a code to the user's favourites.
	/// </summary>
	public class AddToFavoritesInvoker : WSInvoker<WSResultOfUserFavorite>
	{
		private string codeGuid;

		public AddToFavoritesInvoker(string codeGuid)
		{
			this.codeGuid = codeGuid;
		}

		protected override WSResultOfUserFavorite Call(SeldeRelWS ws, string sessionId)
		{
			return ws.AddToFavorites(sessionId, codeGuid);
		}
	}
}
