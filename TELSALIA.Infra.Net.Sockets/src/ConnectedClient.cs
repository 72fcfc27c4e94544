using System;
using System.Net.Sockets;

namespace TELSALIA.Infra.Net.Sockets
{
    /// <summary>
    /// A client connected to a SocketServer: its socket and the handler that splits its bytes into messages.
    /// Derive from it to hold more per-client information.
    /// </summary>
    public class ConnectedClient
    {
        public Socket Socket { get; private set; }
        public ClientMessageHandler MessageHandler { get; private set; }

        public ConnectedClient(Socket s)
        {
            Socket = s;
            MessageHandler = new ClientMessageHandler(s);
        }
    }
}
