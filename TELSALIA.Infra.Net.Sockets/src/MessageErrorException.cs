using System;

namespace TELSALIA.Infra.Net.Sockets
{
    /// <summary>
    /// A message that could not be read (bad header/footer or content), with its raw bytes.
    /// </summary>
    public class MessageErrorException : Exception
    {
        public byte[] RawData { get; private set; }

        public MessageErrorException(string message, byte[] rawData) : base(message)
        {
            RawData = rawData;
        }
    }
}
