using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Gets a page of the user's favourites; raises InvokeCompleted when done (runs on its own thread).
	/// </summary>
	public class GetFavoritesInvoker : WSInvoker<WSResultOfUserFavoritePagingData>
	{
		public event EventHandler InvokeCompleted;

		private int numItems;
		private long lastItem;
		private bool forward;
		private string filter;

		public GetFavoritesInvoker(int numItems, long lastItem, bool forward, string filter)
		{
			this.numItems = numItems;
			this.lastItem = lastItem;
			this.forward = forward;
			this.filter = filter;
		}

		protected override WSResultOfUserFavoritePagingData Call(SeldeRelWS ws, string sessionId)
		{
			return ws.GetFavorites(sessionId, numItems, lastItem, forward, filter);
		}

		public override void Invoke()
		{
			base.Invoke();
			if (InvokeCompleted != null)
				InvokeCompleted(this, EventArgs.Empty);
		}
	}
}
