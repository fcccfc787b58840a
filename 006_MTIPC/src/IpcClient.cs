/*
 * Sends requests over a local named pipe and returns each reply as a BinaryReader over the
 * received bytes. One static pipe is shared by all calls. Every send first checks the pipe and
 * reconnects, with a Hello handshake, when it is missing or dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using static MTIPC.IpcCommon;

namespace MTIPC
{
    public class IpcClient
    {

        static NamedPipeClientStream client;

        public static void CheckConnection()
        {
            if (client == null || !client.IsConnected)
            {
                if (client != null) client.Dispose();

                client = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut);
                // Waits at most 1000 ms for the server; Connect throws a TimeoutException if none
                // answers.
                client.Connect(1000);
                client.ReadMode = PipeTransmissionMode.Message;

                // The nested SendMessage call sees the new pipe already connected, so it skips
                // reconnecting and just sends Hello.
                using (var reader = SendMessage(MessageType.Hello))
                {
                    if (reader.ReadInt32() != 1337)
                    {
                        throw new InvalidOperationException("Got an unexpected result after hello");
                    }
                }
            }
        }

        public static BinaryReader SendMessage(MessageType msgType)
        {
            CheckConnection();
            var msg = BitConverter.GetBytes((int)msgType);
            client.Write(msg, 0, msg.Length);

            var buffer = new byte[1024];
            List<byte> bytes = new List<byte>();
            // Message mode can split one reply across reads, so a 2500-byte reply can arrive as
            // 1024, 1024 and 452 bytes before IsMessageComplete turns true.
            do
            {
                int count = client.Read(buffer, 0, buffer.Length);
                bytes.AddRange(buffer.Take(count));
            } while (!client.IsMessageComplete);
            return new BinaryReader(new MemoryStream(bytes.ToArray()));
        }
    }
}
