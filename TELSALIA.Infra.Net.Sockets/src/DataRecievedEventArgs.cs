using System;

namespace TELSALIA.Infra.Net.Sockets
{
    /// <summary>
    /// One complete message (footer included) cut out of the byte stream by a ClientMessageHandler.
    /// </summary>
    public class DataRecievedEventArgs : EventArgs
    {
        public ClientMessageHandler Sender { get; private set; }
        public byte[] Data { get; private set; }

        public DataRecievedEventArgs(ClientMessageHandler sender, byte[] data)
        {
            Sender = sender;
            Data = data;
        }
    }
}
