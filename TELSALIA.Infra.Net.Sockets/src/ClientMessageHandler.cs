using System;
using System.Collections.Generic;using System.Linq;using System.Text;
using System.Net.Sockets;using System.Diagnostics;

namespace TELSALIA.Infra.Net.Sockets
{
    public class ClientMessageHandler
    {
        public long BytesHandled {
            get { return bytesHandled; }
        } private long bytesHandled=0;

        public event EventHandler<DataRecievedEventArgs> NewMessagePending;

        List<Byte> current = new List<byte>();
        public Socket Socket { get; private set; }

        char[] endOfMessage = Constants.MESSAGE_FOOTER;
        int footerBytePos = 0;

        public byte[] Current {
            get { return current.ToArray(); }
        }


        public void AddMessage(byte[] buffer,int len)
        {
            try
            {
                lock (current)
                {
                    bytesHandled += len;
                    if (current == null)
                    {
                        footerBytePos = 0;
                        current = new List<byte>();
                    }
                    for (int i = 0; i < len; i++)
                    {
                        current.Add(buffer[i]);
                        //check for footer
                        // fopoter is set as a series byte arra of char equvelants ( for example 'TELSALIA' is 47h then 53h )
                        //Monitoring footer byte by byte target is to keep the amount memory for this message low possible at all time
                        //   in case there are thausnads off concurrent clients

                        if (buffer[i] == (byte)endOfMessage[footerBytePos])
                        {
                            //time to monitor the next byte in doubt...
                            footerBytePos++;

                            if (footerBytePos >= endOfMessage.Length)
                            {
                                //message is complete clear footer monitoring byte counter
                                footerBytePos = 0;


                                //create the event object and send the event
                                 DataRecievedEventArgs args= new DataRecievedEventArgs(this, current.ToArray());

                                 current.Clear();
                                 OnNewMessagePending(args);
                                 
                                
                            }
                        }
                        else
                        {
                            //bytes dont match or continue look for end of message in future so go back to 0 (1 when this byte starts the footer)
                            footerBytePos = buffer[i] == (byte)endOfMessage[0] ? 1 : 0;
                        }
                    }
                }
                
            }
            catch (Exception ex) {
                Debug.WriteLine( ex.ToString());
            }

        }
        public ClientMessageHandler(Socket s) : base()
        {
            Socket = s;
            endOfMessage = Constants.MESSAGE_FOOTER;
        }
        
        protected virtual void OnNewMessagePending(DataRecievedEventArgs e) {
            if (NewMessagePending != null)
            {
                NewMessagePending(this,e);
            }
        }
    }
}
