using System.Windows.Forms;

namespace PELNEVAN.CS.UI
{
    /// <summary>
    /// Chat tab content. SeldeRelCtrl creates it only when showChat is true, which it never is,
    /// so it only keeps the settings it is given.
    /// </summary>
    public class ChatCtrl : UserControl
    {
        private string chatServer;
        private int chatServerPort;
        private bool enableUserPassChange;
        private string user;
        private string pwd;

        public string ChatServer { get { return chatServer; } set { chatServer = value; } }

        public int ChatServerPort { get { return chatServerPort; } set { chatServerPort = value; } }

        public bool EnableUserPassChange { get { return enableUserPassChange; } set { enableUserPassChange = value; } }

        public void SetUserAndPass(string user, string pwd)
        {
            this.user = user;
            this.pwd = pwd;
        }
    }
}
