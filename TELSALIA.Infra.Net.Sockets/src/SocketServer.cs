using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace TELSALIA.Infra.Net.Sockets
{
    /// <summary>
    /// TCP server: accepts clients, cuts each client's bytes into messages and answers every message
    /// with a message of the same type and id (status = handled and ok).
    /// Events are raised on socket threads.
    /// </summary>
    public class SocketServer
    {
        #region Events

        public event ClientEventHandler ClientConnected;
        public event ClientEventHandler ClientDisconnected;
        public event MessageInfoHandler MessageReceived;
        public event MessageLostEventHandler MessageLost;

        #endregion

        Socket listener;
        List<ConnectedClient> clients = new List<ConnectedClient>();

        #region Start/Stop

        /// <summary>
        /// Listens on all local addresses (127.0.0.1 included) at the given port.
        /// </summary>
        public void Start(int port)
        {
            listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            listener.Bind(new IPEndPoint(IPAddress.Any, port));
            listener.Listen(100);
            listener.BeginAccept(OnAccept, listener);
        }

        /// <summary>
        /// Stops listening and closes every client.
        /// </summary>
        public void Stop()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
            ConnectedClient[] all;
            lock (clients) all = clients.ToArray();
            foreach (ConnectedClient c in all)
                Disconnect(c);
        }

        #endregion

        #region Overridables

        /// <summary>
        /// Creates the object that holds a new client's socket.
        /// </summary>
        protected virtual ConnectedClient CreateAttachedObject(Socket s)
        {
            return new ConnectedClient(s);
        }

        /// <summary>
        /// Handles one message; content is the reply sent back. The base handles nothing and says so
        /// (an empty content would make a frame ExtractMessageContent cannot read).
        /// </summary>
        protected virtual void OnHandleMessageByType(Socket socket, byte messageType, string messagedata, ref string content, ref bool status, out bool handled)
        {
            handled = false;
            content = "Message type " + messageType + " not handled";
        }

        #endregion

        #region Socket handling

        void OnAccept(IAsyncResult ar)
        {
            Socket l = (Socket)ar.AsyncState;
            Socket s;
            try
            {
                s = l.EndAccept(ar);
                l.BeginAccept(OnAccept, l);
            }
            catch (Exception)
            {
                return; // listener closed by Stop
            }

            ConnectedClient client = CreateAttachedObject(s);
            lock (clients) clients.Add(client);
            client.MessageHandler.NewMessagePending += (sender, e) => HandleMessage(client, e.Data);
            if (ClientConnected != null)
                ClientConnected(client);
            Receive(client, new byte[4096]);
        }

        void Receive(ConnectedClient client, byte[] buffer)
        {
            try
            {
                client.Socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, ar =>
                {
                    int len = 0;
                    try { len = client.Socket.EndReceive(ar); }
                    catch (Exception) { }
                    if (len <= 0)
                    {
                        Disconnect(client);
                        return;
                    }
                    client.MessageHandler.AddMessage(buffer, len);
                    Receive(client, buffer);
                }, null);
            }
            catch (Exception)
            {
                Disconnect(client);
            }
        }

        void HandleMessage(ConnectedClient client, byte[] data)
        {
            byte type = 0;
            ushort id = 0;
            bool status = false;
            string content = null;
            try { content = CommonFunctions.ExtractMessageContent(data, out type, out id, out status, true); }
            catch (Exception) { } // unreadable compressed content or id

            if (content == null)
            {
                if (MessageLost != null)
                    MessageLost(new MessageErrorException("Message could not be read", data));
                return;
            }
            if (MessageReceived != null)
                MessageReceived(new MessageInfo(client, type, id, status, content));

            string reply = "";
            bool handled;
            OnHandleMessageByType(client.Socket, type, content, ref reply, ref status, out handled);
            try { client.Socket.Send(CommonFunctions.WrapMessageContent(type, id, status && handled, reply, false)); }
            catch (Exception) { Disconnect(client); }
        }

        void Disconnect(ConnectedClient client)
        {
            lock (clients)
            {
                if (!clients.Remove(client))
                    return;
            }
            client.Socket.Close();
            if (ClientDisconnected != null)
                ClientDisconnected(client);
        }

        #endregion
    }
}
