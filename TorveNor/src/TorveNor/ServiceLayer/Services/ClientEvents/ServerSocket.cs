using System;
using System.Net.Sockets;

namespace TorveNor.ServiceLayer.Services.ClientEvents
{
    /// <summary>
    /// A client socket accepted by the server: packets are written to it, and it reports when the client goes away.
    /// </summary>
    public class ServerSocket : SocketClient
    {
        private readonly Socket socket;
        private readonly byte[] receiveBuffer = new byte[256];
        private bool closed;

        public ServerSocket(Socket socket, Guid uniqueId) : base(uniqueId)
        {
            this.socket = socket;
            this.socket.Blocking = true;
            Receive();
        }

        /// <summary>The client session this socket wakes up: the id the client is given in its Welcome packet.</summary>
        public string ClientSessionId => UniqueID.ToString();

        public bool CanSendTo(string clientSessionId)
        {
            return !closed && ClientSessionId == clientSessionId;
        }

        public override void Send(DataPacket packet)
        {
            socket.Send(packet.ToBytes());
        }

        public override void Disconnect()
        {
            if (closed) return;
            closed = true;
            socket.Close();
        }

        private void Receive()
        {
            try
            {
                socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, Received, null);
            }
            catch (Exception)
            {
                Lost();
            }
        }

        private void Received(IAsyncResult result)
        {
            int read;
            try { read = socket.EndReceive(result); }
            catch (Exception) { read = 0; }
            if (read == 0) Lost();
            else Receive();
        }

        private void Lost()
        {
            if (closed) return;
            OnDisconnected();
        }

        public override string ToString()
        {
            return UniqueID.ToString();
        }
    }
}
