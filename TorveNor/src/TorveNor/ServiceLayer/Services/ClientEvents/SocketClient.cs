using System;

namespace TorveNor.ServiceLayer.Services.ClientEvents
{
    /// <summary>
    /// A client connected to the server's push socket.
    /// </summary>
    public abstract class SocketClient
    {
        protected SocketClient(Guid uniqueId)
        {
            UniqueID = uniqueId;
        }

        public Guid UniqueID { get; private set; }
        /// <summary>The instance the client's session belongs to.</summary>
        public string InstanceName { get; set; }

        public event EventHandler Disconnected;

        public abstract void Send(DataPacket packet);
        public abstract void Disconnect();

        protected void OnDisconnected()
        {
            Disconnected?.Invoke(this, EventArgs.Empty);
        }
    }
}
