/*
 * Sends a rank and comment for the code with the given id; the server's boolean result lands in
 * Result.
 */
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Ranks a code.
	/// </summary>
	public class RankCodeInvoker : WSInvoker<WSResultOfBoolean>
	{
		private string codeId;
		private float rank;
		private string comment;

		public RankCodeInvoker(string codeId, float rank, string comment)
		{
			this.codeId = codeId;
			this.rank = rank;
			this.comment = comment;
		}

		protected override WSResultOfBoolean Call(SeldeRelWS ws, string sessionId)
		{
			return ws.RankCode(sessionId, codeId, rank, comment);
		}
	}
}
