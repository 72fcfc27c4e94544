using System;
using System.Configuration;

namespace PELNEVAN.CS.UI.Settings
{
	/// <summary>
	/// Settings of the add-in, read from the appSettings of its own PELNEVAN.dll.config.
	/// </summary>
	public static class SettingsHelper
	{
		public static event ServerUrlChangedEventHandler ServerUrlChanged;

		private static string wsUrl;
		/// <summary>
		/// URL of the SeldeRel web service. Setting it raises ServerUrlChanged.
		/// </summary>
		public static string WSUrl
		{
			get
			{
				if (wsUrl == null)
					wsUrl = Read("WSUrl");
				return wsUrl;
			}
			set
			{
				wsUrl = value;
				if (ServerUrlChanged != null)
					ServerUrlChanged(value);
			}
		}

		/// <summary>
		/// Host of the chat server.
		/// </summary>
		public static string ChatServer
		{
			get { return Read("ChatServer"); }
		}

		/// <summary>
		/// Port of the chat server, 0 when not set.
		/// </summary>
		public static uint ChatServerPort
		{
			get
			{
				uint port;
				return uint.TryParse(Read("ChatServerPort"), out port) ? port : 0;
			}
		}

		private static string Read(string key)
		{
			Configuration config = ConfigurationManager.OpenExeConfiguration(typeof(SettingsHelper).Assembly.Location);
			KeyValueConfigurationElement item = config.AppSettings.Settings[key];
			return item != null ? item.Value : null;
		}
	}
}
