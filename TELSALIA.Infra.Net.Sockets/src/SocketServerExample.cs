using System.Collections.Generic;using System.Linq;using System.Text;
using System.Net.Sockets;

namespace TELSALIA.Infra.Net.Sockets
{
    /// <summary>
    /// Class that inheriths SocketServer , it also implements custom ConnectedClient.
    /// ConnectedClient is used to hold all infromation needed for specific client for example if the class is used as a game
    /// server the ConnectedClient object may hold information
    /// </summary>
   public  class SocketServerExample:SocketServer
    {
       public SocketServerExample():this(null) {
       }

       char[] messageFooter = null;
       public SocketServerExample(char[] messageFooter){
           //optinal - feel free to change the footer if needed for some reason.
           this.messageFooter = messageFooter;
       }

       protected override ConnectedClient CreateAttachedObject(Socket s)
       {
           return new ConnectedClient(s);
       }

        

       /// <summary>
       /// Overriden method that handles message routing and the execution of result back to client.
       /// </summary>
       /// <param name="socket">connection socket</param>
       /// <param name="messageType">The type of message from client. ( for this sample for simplicity the value of this byte is 1 each time we rec message from client )
      ///                             Althogh this parameter doesnt matter for this sample it has value when it comes to either handling diffrances between 
       ///                            type of client request, or implememt diffrant compression type or encryption , authentication etc.. 
       /// </param>
       /// <param name="messagedata"> the command and data come from client in plain text</param>
       /// <param name="content">The CONTENT (data, output string, error detailed information etc..) that need to be send back to client. will be organized in a json format</param>
       /// <param name="status"> the success or faliure of command sent to server</param>
       /// <param name="handled">Wether or not server handled the command that came from the client.</param>
       protected override void OnHandleMessageByType(Socket socket, byte messageType, string messagedata, ref string content, ref bool status, out bool handled)
       {
           base.OnHandleMessageByType(socket, messageType, messagedata, ref content, ref status, out handled);
       }
    }

}
