using System;

namespace PELNEVAN.CS.UI.Settings
{
	/// <summary>
	/// Raised when the web-service URL setting changes.
	/// </summary>
	public delegate void ServerUrlChangedEventHandler(string serverUrl);
}
