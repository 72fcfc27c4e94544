using System;

namespace TELSALIA.Infra.Net.Sockets
{
    /// <summary>
    /// Framing of a message: header, compression flag, type, status, 4 hex chars of id, content, footer.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// "HD": neither char is a footer char, so a header never starts a footer match.
        /// </summary>
        public static readonly char[] MESSAGE_HEADER = { (char)0x48, (char)0x44 };

        /// <summary>
        /// "GS": ClientMessageHandler ends a message on these two bytes.
        /// </summary>
        public static readonly char[] MESSAGE_FOOTER = { (char)0x47, (char)0x53 };

        /// <summary>
        /// The zlib header in front of the deflate data of a compressed content.
        /// </summary>
        public const int COMPRESSION_GARBAGE_BYTES = 2;
    }
}
