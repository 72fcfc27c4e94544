using System;
using System.Collections.Generic;using System.Linq;using System.Text;
using System.IO.Compression;
using System.IO;
using System.Diagnostics;

#if !COMPACT_FRAMEWORK
using System.Security.Cryptography;



#endif
namespace TELSALIA.Infra.Net.Sockets
{
    //Should be easy for client side to impelement all this methods related to handle tcp incoming massages.
    public static class CommonFunctions
    {
       
        #region Message Wrap/Extract

        public static byte[] WrapMessageContent(byte messageType, ushort msgId, string content,bool isCompressed) {
            return WrapMessageContent(messageType, msgId,true, content, isCompressed);
        }

        public static byte[] WrapMessageContent(byte messageType, ushort msgId, bool statusOk,string content,bool isCompressed) {
            byte[] contentBytes = Encoding.UTF8.GetBytes(content);
            return WrapMessageContent(messageType, msgId, statusOk, ref contentBytes, isCompressed);
        }

        public static byte[] WrapMessageContent(byte messageType, ushort msgId, bool statusOk, ref byte[] content,bool isCompressed)
        {
            List<byte> data = new List<byte>();
            string idHex= CommonFunctions.GetCommandNumberBytes(msgId);
            ushort techcheck = CommonFunctions.GetCommandBytesToNumber(idHex);
            if (techcheck != msgId)
            {
                //invalid 
            }

            for (int i = 0; i < Constants.MESSAGE_HEADER.Length; i++)
            {
                data.Add((byte)Constants.MESSAGE_HEADER[i]);
            }

            data.Add(isCompressed? (byte)'1':(byte)'0');
            

            
            
            data.Add(messageType);

            //bytes
            data.Add(statusOk ? (byte)'1' : (byte)'0');

            //bytes
            data.Add((byte)idHex[0]);
            data.Add((byte)idHex[1]);
            data.Add((byte)idHex[2]);
            data.Add((byte)idHex[3]);

            data.AddRange(content);



            for (int i = 0; i < Constants.MESSAGE_FOOTER.Length; i++)
            {
                data.Add((byte)Constants.MESSAGE_FOOTER[i]);
            }

            return data.ToArray();
        }

        public static string ExtractMessageContent(byte[] rawContent,out ushort messageId) {
            return ExtractMessageContent(rawContent, out messageId,false);
        }

        public static string ExtractMessageContent(byte[] rawContent, out ushort messageId,bool decompress)
        {
            byte tmpMsgType = 0;
            bool tmpstatus = false;
            return ExtractMessageContent(rawContent, out tmpMsgType,out   messageId,out tmpstatus,decompress);
        }

        public static string ExtractMessageContent(byte[] rawContent,out byte messageType, out ushort messageId)
        {
            return ExtractMessageContent(rawContent,out messageType, out messageId, false);
        }

        public static string ExtractMessageContent(byte[] rawContent,out byte messageType, out ushort messageId,bool decompress){
            
            bool tmpstatus = false;
            return ExtractMessageContent(rawContent,out messageType, out messageId,out tmpstatus,decompress);
        }

        public static string ExtractMessageContent(byte[] rawContent, out byte messageType, out ushort messageId,out bool status)
        {
            return ExtractMessageContent(rawContent, out messageType, out messageId, out  status, false);
        }
        public static string ExtractMessageContent(byte[] rawContent, out byte messageType, out ushort messageId,out bool status,bool decompress)
        {
            messageId = 0;
            int prefixLen = 7;
            messageType = 0;
            bool isCompressed = false;
            status = false;

            if (rawContent != null && rawContent.Length >( Constants.MESSAGE_HEADER.Length+ Constants.MESSAGE_FOOTER.Length +prefixLen))
            {
                bool messageHeaderOk=true;
                //Extract Header
                for (int i = 0; i < Constants.MESSAGE_HEADER.Length; i++)
                {
                    if (!(rawContent[i] == Constants.MESSAGE_HEADER[i]))
                    {
                        messageHeaderOk = false;
                        break;
                    }
                }
                
                if(messageHeaderOk){
                    bool messageEndCheckOk=true;
                    int footerStart= rawContent.Length - Constants.MESSAGE_FOOTER.Length;
                    for (int i = 0; i < Constants.MESSAGE_HEADER.Length; i++)
                    {
                        if (!(rawContent[footerStart + i] == Constants.MESSAGE_FOOTER[i]))
                        {
                            messageEndCheckOk = false;
                            break;
                        }
                    }

                    if (messageEndCheckOk)
                    {
                        isCompressed = (rawContent[2] == (byte)'1');
                        messageType = rawContent[3];
                        status = (rawContent[4] == (byte)'1');


                        string idHex = "";
                        idHex += (char)rawContent[5];
                        idHex += (char)rawContent[6];
                        idHex += (char)rawContent[7];
                        idHex += (char)rawContent[8];

                        messageId = CommonFunctions.GetCommandBytesToNumber(idHex);

                        try
                        {
                            string json = "";
                            if (isCompressed && decompress)
                            {
                                int startPos = Constants.MESSAGE_HEADER.Length + prefixLen;
                                int tmplen = rawContent.Length - (Constants.MESSAGE_HEADER.Length + Constants.MESSAGE_FOOTER.Length + prefixLen);
                                json = DecompressBytes(rawContent
                                                       , startPos + Constants.COMPRESSION_GARBAGE_BYTES
                                                       , tmplen - Constants.COMPRESSION_GARBAGE_BYTES);


                            }
                            else
                            {
                                json = Encoding.UTF8.GetString(rawContent
                                        , Constants.MESSAGE_HEADER.Length + prefixLen, rawContent.Length - (Constants.MESSAGE_HEADER.Length + Constants.MESSAGE_FOOTER.Length + prefixLen));
                            }
                            return json;
                        }
                        catch (Exception ex) {
                            throw ex;
                        }
                        
                    }

                }
            }
            return null;
        }
        #endregion

        #region Compression tool methods

        /// <summary>
        /// Decompress method that requires message to be one of the 
        /// types this method has overides for , for now implemenetde 
        /// for string and byte[] (bytes are read with 2 or 0 garbage bytes at start)
        /// </summary>

        public static string DecompressStream( Stream sIn , int startPos) {
            try
            {
                string sB = "";
                if (startPos > 0) {
                    for (int i = 0; i < startPos; i++)
                    {
                        int bp = sIn.ReadByte();
                    }
                }


                using (DeflateStream Decompress = new DeflateStream(
                   sIn,
                   CompressionMode.Decompress))
                {
                    using (StreamReader sr = new StreamReader(Decompress)){
                    sB += sr.ReadToEnd();
                }
                
                }
                return sB;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error decompressing data. Error: {0}", ex.Message);
                throw ex;
            }
        }

 

        public static string DecompressBytes(byte[] sIn, int offset)
        {
            return DecompressBytes(sIn, offset, sIn.Length - offset);
        }

        public static string DecompressBytes(byte[] sIn,int offset,int len) {
            MemoryStream msi = new MemoryStream();
            msi.Write(sIn, offset,len);
            msi.Position = 0;
            return DecompressStream(msi,0);
        }

        public static string DecompressString(string s, int startPos)
        {
            
            byte[] sIn = Encoding.Default.GetBytes(s);
            return DecompressBytes(sIn, startPos);
 
        }


        

        #endregion

        #region Formatting methods
        
        public static string GetBytesString(double value)
        {
            try
            {
                double newValue = 1;
                string suffix = "Bytes";
                if (value >= Math.Pow(10, 12))
                {
                    newValue = Math.Pow(10, 12);
                    suffix = "TB";
                }

                else if (value >= Math.Pow(10, 9))
                {
                    newValue = Math.Pow(10, 9);
                    suffix = "GB";
                }

                else if (value >= Math.Pow(10, 6))
                {
                    newValue = Math.Pow(10, 6);
                    suffix = "MB";
                }

                else if (value >= Math.Pow(10, 3))
                {
                    newValue = Math.Pow(10, 3);
                    suffix = "KB";
                }
                else
                {
                }


                return String.Format("{0:0.##} {1}", (decimal)(value / newValue), suffix);
            }
            catch (Exception)
            {
                return "0 bytes";
            }
        }

        #endregion
        #region Text Hexa Conversion methods
        public static string GetCommandNumberBytes(ushort number) {
            try
            {
                string ret = "";

                int devi = (number / 256);
                int rem = number % 256;
                byte[] cb = new byte[2];

                ret += rem.ToString("X2");
                ret += devi.ToString("X2");
                return ret;
            }
            catch (Exception e) {
                throw e;
            }
        }

        public static ushort GetCommandBytesToNumber(string str) {

            if (str.Length == 4)
            {
                string s1 = str.Substring(0, 2);
                string s2 = str.Substring(2, 2);
                int rem = Convert.ToInt32(s1, 16);
                int devi = Convert.ToInt32(s2, 16);

                return (ushort)(devi * 256 + rem);
            }
            else throw new Exception("muneric id is not well formated");
           
        }

        #endregion
    }

}
