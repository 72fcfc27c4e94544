using System;
using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// Common part of the invokers: calls the proxy with the current session id, logs in again
	/// once when the session expired (error code 2) and retries, else raises SessionExpired.
	/// An exception (e.g. server down) leaves Result null.
	/// </summary>
	public abstract class WSInvoker<T> : IWSinvoker where T : WSResult
	{
		public event EventHandler SessionExpired;

		public T Result { get; private set; }

		/// <summary>
		/// The proxy call of this invoker.
		/// </summary>
		protected abstract T Call(SeldeRelWS ws, string sessionId);

		public virtual void Invoke()
		{
			bool expired = false;
			try
			{
				Result = Call(WSUtils.Inst.WS, Common.Inst.SessionId);
				if (Result != null && Result.ErrorCode == 2)
				{
					if (WSUtils.Inst.ReCreateSession())
						Result = Call(WSUtils.Inst.WS, Common.Inst.SessionId);
					else
						expired = true;
				}
			}
			catch (Exception)
			{
				Result = null;
			}
			if (expired && SessionExpired != null)
				SessionExpired(this, EventArgs.Empty);
		}
	}
}
