using System;

namespace TorveNor.ServiceLayer.Services.ClientEvents
{
    /// <summary>
    /// A packet pushed to a client: one byte of message type, four bytes of length, then the buffer.
    /// </summary>
    public class DataPacket
    {
        public DataPacket(MessageTypes messageType, int length)
        {
            MessageType = messageType;
            Buffer = new byte[length];
        }

        public MessageTypes MessageType { get; private set; }
        public byte[] Buffer { get; set; }

        public byte[] ToBytes()
        {
            byte[] bytes = new byte[5 + Buffer.Length];
            bytes[0] = (byte)MessageType;
            BitConverter.GetBytes(Buffer.Length).CopyTo(bytes, 1);
            Buffer.CopyTo(bytes, 5);
            return bytes;
        }
    }
}
