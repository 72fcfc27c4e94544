/*
 * Holds what SocketServer read from one frame: the sending client, type, id, status and decoded
 * content. It is raised through MessageReceived before the reply goes out.
 */
using System;

namespace TELSALIA.Infra.Net.Sockets
{
    /// <summary>
    /// What one received message was.
    /// </summary>
    public class MessageInfo
    {
        public ConnectedClient Client { get; private set; }
        public byte MessageType { get; private set; }
        /// <summary>
        /// The id comes from four hex characters, so it fits a ushort (0 to 65535).
        /// </summary>
        public ushort MessageId { get; private set; }
        public bool Status { get; private set; }
        public string Content { get; private set; }

        public MessageInfo(ConnectedClient client, byte messageType, ushort messageId, bool status, string content)
        {
            Client = client;
            MessageType = messageType;
            MessageId = messageId;
            Status = status;
            Content = content;
        }
    }
}
