/*
 * Shares a code with its name, text, labels, categories and references in one call with the
 * current session id.
 */
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Shares a code.
	/// </summary>
	public class UploadCodeInvoker : WSInvoker<UploadCodeResult>
	{
		private string name;
		private string code;
		private string labels;
		private int[] categories;
		private CodeReference[] refs;

		/// <summary>
		/// All values are held until Invoke runs, and a retry after re-login sends them again.
		/// </summary>
		public UploadCodeInvoker(string name, string code, string labels, int[] categories, CodeReference[] refs)
		{
			this.name = name;
			this.code = code;
			this.labels = labels;
			this.categories = categories;
			this.refs = refs;
		}

		protected override UploadCodeResult Call(SeldeRelWS ws, string sessionId)
		{
			return ws.UploadCode(sessionId, name, code, labels, categories, refs);
		}
	}
}
