/*
 * Exercises the socket framing helpers. A message's text, type, id and status flag are wrapped
 * into a frame between a header and a footer, optionally as compressed data, and read back;
 * corrupt or short frames read as null. ClientMessageHandler is fed raw chunks and raises one
 * event per complete frame. A loopback round trip checks that SocketServerExample answers each
 * message under its id and reports a corrupted one through MessageLost.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TELSALIA.Infra.Net.Sockets;
using Xunit;

namespace PELNEVAN.Tests
{
    public class SocketsTests
    {
        /// <summary>
        /// Builds zlib data by hand: the two zlib header bytes, then raw deflate output with no
        /// checksum trailer, so the reader must accept data without it. Disposing the DeflateStream
        /// flushes its last block before ToArray.
        /// </summary>
        static byte[] Zlib(string text)
        {
            var ms = new MemoryStream();
            ms.WriteByte(0x78); ms.WriteByte(0x9C);
            using (var d = new DeflateStream(ms, CompressionMode.Compress, true))
            {
                var b = Encoding.UTF8.GetBytes(text);
                d.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }

        static string Read(byte[] frame, out byte type, out ushort id, out bool status)
        {
            return CommonFunctions.ExtractMessageContent(frame, out type, out id, out status, true);
        }

        [Fact]
        public void FramesAndReadsPlainAndCompressedMessages()
        {
            byte type; ushort id; bool status;
            // A non-ASCII character checks that text survives the frame's encoding both ways.
            Assert.Equal("{\"a\":\"é\"}", Read(CommonFunctions.WrapMessageContent(7, 300, false, "{\"a\":\"é\"}", false), out type, out id, out status));
            Assert.Equal(7, type); Assert.Equal(300, id); Assert.False(status);

            var z = Zlib("compressed text");
            // Wrapped from bytes that are already compressed; reading gives back the inflated
            // text.
            Assert.Equal("compressed text", Read(CommonFunctions.WrapMessageContent(2, 9, true, ref z, true), out type, out id, out status));
            Assert.Equal(2, type); Assert.Equal(9, id); Assert.True(status);

            var culture = CultureInfo.CurrentCulture;
            // GetBytesString formats with the current culture, so invariant culture pins the
            // decimal point; finally restores the culture for other tests.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("999 Bytes", CommonFunctions.GetBytesString(999));
                // 1500 reads as 1.5 KB and 2.345e9 as 2.35 GB, so units step by 1000 and values
                // round to two decimals.
                Assert.Equal("1.5 KB", CommonFunctions.GetBytesString(1500));
                Assert.Equal("2.35 GB", CommonFunctions.GetBytesString(2.345e9));
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void BadHeaderFooterOrTooShortReadsNull()
        {
            ushort id;
            // Each case changes one thing in a valid frame: the first byte, the last byte, or the
            // length, by dropping the last byte.
            var ok = CommonFunctions.WrapMessageContent(1, 1, "x", false);
            var badHead = (byte[])ok.Clone(); badHead[0] = (byte)'X';
            var badFoot = (byte[])ok.Clone(); badFoot[ok.Length - 1] = (byte)'X';
            Assert.Equal("x", CommonFunctions.ExtractMessageContent(ok, out id));
            Assert.Null(CommonFunctions.ExtractMessageContent(badHead, out id));
            Assert.Null(CommonFunctions.ExtractMessageContent(badFoot, out id));
            Assert.Null(CommonFunctions.ExtractMessageContent(ok.Take(ok.Length - 1).ToArray(), out id));
        }

        [Fact]
        public void IdIsRemainderAndQuotientOf256()
        {
            // The id is written low byte first: 255 gives FF00 and 256 gives 0001, that is the
            // remainder of division by 256, then the quotient.
            Assert.Equal("FF00", CommonFunctions.GetCommandNumberBytes(255));
            Assert.Equal("0001", CommonFunctions.GetCommandNumberBytes(256));
            Assert.Equal("FFFF", CommonFunctions.GetCommandNumberBytes(65535));
            foreach (ushort n in new ushort[] { 0, 255, 256, 65280, 65535 })
                Assert.Equal(n, CommonFunctions.GetCommandBytesToNumber(CommonFunctions.GetCommandNumberBytes(n)));
            // Every ushort id fits the 4 hex characters of a frame.
            ushort id;
            Assert.Equal("x", CommonFunctions.ExtractMessageContent(CommonFunctions.WrapMessageContent(1, 65280, "x", false), out id));
            Assert.Equal(65280, id);
        }

        [Fact]
        public void HandlerSplitsStreamOnFooter()
        {
            // A handler with no socket can still be fed bytes by hand.
            var h = new ClientMessageHandler(null);
            var got = new List<byte[]>();
            h.NewMessagePending += (s, e) => got.Add(e.Data);
            byte[] m1 = CommonFunctions.WrapMessageContent(1, 1, "PING", false), m2 = CommonFunctions.WrapMessageContent(1, 2, "two", false);
            var all = m1.Concat(m2).ToArray();
            // The first chunk holds all of m1 and five bytes of m2, so exactly one event fires and
            // the partial m2 waits for the rest.
            int cut = m1.Length + 5;
            h.AddMessage(all, cut);
            Assert.Single(got);
            h.AddMessage(all.Skip(cut).ToArray(), all.Length - cut);
            Assert.Equal(new[] { m1, m2 }, got);
            // BytesHandled counts every byte fed across both calls.
            Assert.Equal(all.Length, h.BytesHandled);
        }

        [Fact]
        public void ServerAnswersEachMessageAndReportsLostOnes()
        {
            // Port 0 makes the listener pick a free port, which is read and released so the server
            // can bind it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            var server = new SocketServerExample();
            var lost = new List<MessageErrorException>();
            // Locked because the polling loop below reads the list while the server may add to it
            // from its own thread.
            server.MessageLost += e => { lock (lost) lost.Add(e); };
            server.Start(port);
            try
            {
                using (var c = new TcpClient())
                {
                    c.Connect("127.0.0.1", port);
                    c.ReceiveTimeout = 5000;
                    c.NoDelay = true;
                    var ns = c.GetStream();
                    var replies = new ClientMessageHandler(c.Client);
                    var got = new List<byte[]>();
                    replies.NewMessagePending += (s, e) => got.Add(e.Data);

                    byte[] m1 = CommonFunctions.WrapMessageContent(5, 300, "hello", false), m2 = CommonFunctions.WrapMessageContent(5, 7, "world", false);
                    var all = m1.Concat(m2).ToArray();
                    // The first write ends three bytes into the second frame, and the pause lets
                    // the server read it on its own, so the server must hold the partial frame
                    // until the rest arrives.
                    ns.Write(all, 0, m1.Length + 3);
                    ns.Flush();
                    Thread.Sleep(50);
                    ns.Write(all, m1.Length + 3, all.Length - m1.Length - 3);
                    var buf = new byte[1024];
                    while (got.Count < 2)
                        replies.AddMessage(buf, ns.Read(buf, 0, buf.Length));

                    byte type; ushort id; bool status;
                    // The example server handles no type 5, so the reply carries that text with
                    // status false, under the caller's id 300.
                    Assert.Equal("Message type 5 not handled", Read(got[0], out type, out id, out status));
                    Assert.Equal(300, id); Assert.False(status); Assert.Equal(5, type);
                    Read(got[1], out type, out id, out status);
                    Assert.Equal(7, id);

                    var bad = (byte[])m1.Clone(); bad[0] = (byte)'X';
                    // A frame with a broken header cannot be answered, so the server reports it
                    // with its raw bytes, polled here for up to 100 × 20 ms = 2 s.
                    ns.Write(bad, 0, bad.Length);
                    for (int i = 0; i < 100 && lost.Count == 0; i++) Thread.Sleep(20);
                    Assert.Equal(bad, Assert.Single(lost).RawData);
                }
            }
            finally { server.Stop(); }
        }
    }
}
