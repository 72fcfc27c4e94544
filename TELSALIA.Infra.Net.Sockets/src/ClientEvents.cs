using System;
using System.Collections.Generic;using System.Linq;using System.Text;

namespace TELSALIA.Infra.Net.Sockets
{

    /// <summary>
    /// Delegate code to handle the event for when a new client is connecting
    /// this event is raissed after socket is fully opened on Socket Server
    /// Side, and can be used after that.
    /// </summary>
    public delegate void ClientEventHandler(ConnectedClient client);

    public delegate void MessageInfoHandler(MessageInfo message);
    /// <summary>
    /// Gets the message only as a plain string, unlike MessageInfoHandler, which gets a
    /// MessageInfo.
    /// </summary>
    public delegate void MessageRecievedHandler(string message);

    /// <summary>
    /// Handler for a lost message, whose details arrive as a MessageErrorException argument.
    /// </summary>
    public delegate void MessageLostEventHandler(MessageErrorException e);
}
