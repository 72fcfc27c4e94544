using System;

namespace SeldeRel.WSMethods.Invokes
{
	/// <summary>
	/// One web-service call; raises SessionExpired when the session is gone and re-login failed.
	/// </summary>
	public interface IWSinvoker
	{
		event EventHandler SessionExpired;
	}
}
