/*
 * Accepts TCP push connections from clients and serves a client access policy on a separate
 * listener, both only when push mode is not disabled in the settings. Start binds a listening
 * socket, either to a given port or to the first free port in a fixed range, and keeps one
 * asynchronous accept pending at a time. Each accepted socket is handed to SocketManager and
 * removed again on its Disconnected event. Stop sets a flag that both accept callbacks check, so
 * closed listeners are not re-armed.
 */
namespace RenroNix{
	using System;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.ServiceModel;
	using System.Text;
	using TorveNor.ServiceLayer.Utilities;
	using TorveNor.ServiceLayer.Services.ClientEvents;
	using TorveNor;
	public class SocketsService
	{
		private const string policyRequestString = "<policy-file-request/>";
		private const int pendingConnectionQueue = 50;
		private const int SERVER_PORT_MIN = 4502;
		private const int SERVER_PORT_MAX = 4534;
		private static SocketsService instance;
		/// <summary>
		/// Null until a port is given to Start or found by the search; after a successful Start it
		/// holds the bound port that ServerPort reports.
		/// </summary>
		private int? serverPort;
		/// <summary>
		/// Set by Stop and never cleared here; it makes repeated Stop calls no-ops and stops both
		/// accept callbacks from re-arming.
		/// </summary>
		private bool isStopped;
		private TcpListener policyRequestListener;
		private byte[] policy;
		private Socket serverListenerSocket;
        private static TorveNor.Log log = new TorveNor.Log("Server");
		private static object lockObject = new object();
		
        private SocketsService()
		{
		}
		public static SocketsService Instance
		{
			get
			{
				// Double-checked locking: the unlocked test skips the lock once the instance
				// exists, and the test inside the lock stops two racing threads from each creating
				// one.
				if (instance == null)
				{
					lock (lockObject)
					{
						if (instance == null)
							instance = new SocketsService();
					}
				}
				return instance;
			}
		}

		public void Start(int serverPort)
		{
			// Storing the port first makes Start skip the search and bind only to this port, which
			// must lie in the range.
			this.serverPort = serverPort;
			Start();
		}

		public void Start()
		{
			if (TorveNor.ServiceLayer.Settings.GetSettings().PushMode == TorveNor.ServiceLayer.PushModeStatus.Disabled)
			{
				log.LogDebug("Push mode is disabled on server");
				return;
			}
			
			IPAddress address;
			// An empty or missing address setting binds to all interfaces; any other value must
			// parse as an IP address, or Start throws before opening a socket.
			if (string.IsNullOrEmpty(TorveNor.ServiceLayer.Settings.GetSettings().SocketsAddress))
			{
				address = IPAddress.Any;
			}
			else if (!IPAddress.TryParse(TorveNor.ServiceLayer.Settings.GetSettings().SocketsAddress, out address))
			{
				throw new System.Exception(string.Format("Address {0} is not a valid IP Address", TorveNor.ServiceLayer.Settings.GetSettings().SocketsAddress));
			}
			
			IPEndPoint localEndPoint = null;
			int listeningSocketPort;
			// With no port given, ports are tried upward from the minimum: if binding 4502 throws,
			// 4503 is tried next, and so on up to 4534, 33 ports in all. A non-null endpoint from
			// StartListening ends the loop.
			if (!serverPort.HasValue)
			{
				listeningSocketPort = SERVER_PORT_MIN;
				
				do
				{
					log.LogDebug("attempting to bind to port {0}", listeningSocketPort);
					try
					{
						localEndPoint = StartListening(address, listeningSocketPort);
					}
					catch (System.Exception ex)
					{
						log.LogDebug("cannot connect to port {0}. Error : {1}", listeningSocketPort, ex.Message);
						listeningSocketPort++;
					}
				}
				while (localEndPoint == null && listeningSocketPort <= SERVER_PORT_MAX);
				if (localEndPoint == null)
				{
					throw new System.Exception(string.Format("No port was available from {0} to {1}", SERVER_PORT_MIN, SERVER_PORT_MAX));
				}

				serverPort = listeningSocketPort;
			}
			else
			{
				listeningSocketPort = serverPort.Value;
				if (listeningSocketPort < SERVER_PORT_MIN || listeningSocketPort > SERVER_PORT_MAX)
				{
					throw new System.Exception(string.Format("Port {0} is out of bounds. Port range : {1}-{2}.", listeningSocketPort, SERVER_PORT_MIN, SERVER_PORT_MAX));
				}

				// Unlike the search, a bind failure here is not caught and reaches the caller.
				StartListening(address, listeningSocketPort);
			}
			log.LogDebug("using port {0} for instance {1}", listeningSocketPort, TorveNor.ServiceLayer.Settings.InstanceSettings.AppDomainName);
			
			// Each completion queues the next accept in OnSocketConnectionAccepted.
			serverListenerSocket.BeginAccept(new AsyncCallback(OnSocketConnectionAccepted), null);
		}
		/// <summary>
		/// Creates a fresh IPv4 TCP socket on each call, replacing the field, then binds and
		/// listens with a backlog of 50. A bind failure throws, which the port search in Start
		/// relies on.
		/// </summary>
		IPEndPoint StartListening(IPAddress address, int port)
		{
            IPEndPoint localEndPoint = new IPEndPoint(address, port);
            serverListenerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

			serverListenerSocket.Blocking = false;
            serverListenerSocket.Bind(localEndPoint);
            serverListenerSocket.Listen(pendingConnectionQueue);
			return localEndPoint;
		}
		public void StartPolicyListener()
		{
			if (TorveNor.ServiceLayer.Settings.GetSettings().PushMode == TorveNor.ServiceLayer.PushModeStatus.Disabled)
			{
				log.LogDebug("Push mode is disabled on server");
				return;
			}
			policy = GetPolicy();
			policyRequestListener = new TcpListener(IPAddress.Any, 943);
			policyRequestListener.Start();
			policyRequestListener.BeginAcceptTcpClient(new AsyncCallback(OnPolicyRequest), null);

		}

		public void Stop()
		{
			// The flag is set before anything is closed, so callbacks that complete during
			// shutdown see it and return without re-arming.
			if (isStopped)
			{
				return;
			}
			isStopped = true;
			try
			{
				if (policyRequestListener != null)
				{
					policyRequestListener.Stop();
				}
			}
			catch (SocketException se)
			{
				log.LogError(se, "Error while stoping policy request listener");
			}

			policy = null;

			SocketManager.TerminateAll();

            try
            {
                if (serverListenerSocket != null)
                {
                    if (serverListenerSocket.Connected)
                    {
                        serverListenerSocket.Disconnect(true);
                    }
                    serverListenerSocket.Close();
                }
            }
            catch (SocketException se)
            {
                log.LogError(se, "Error while stoping server socket listener");
            }
			serverListenerSocket = null;
		}

		public int? ServerPort
		{
			get
			{
				return serverPort;
			}
		}

		/// <summary>
		/// Callback method for connections on socket
		/// </summary>
		/// <param name="result"></param>
		private void OnSocketConnectionAccepted(IAsyncResult result)
		{
			if (isStopped)
			{
				return;
			}
			if (serverListenerSocket == null)
			{
				return;
			}

			try
			{
				// surround the execution with a try/finally in case anything in this method fails,
				// which will then prevent further connections from being established
				Socket clientSocket = serverListenerSocket.EndAccept(result);
				ServerSocket serverSocket = new ServerSocket(clientSocket, Guid.NewGuid());

				SocketManager.AddSocket(serverSocket);
				serverSocket.Disconnected += OnSocketClientDisconnected;
			}
			catch (System.Exception ex)
			{
				log.LogError(ex);
			}
			finally{
				// Running in finally re-arms the accept even when EndAccept or the socket setup
				// throws, so one failed connection does not stop later ones.
				serverListenerSocket.BeginAccept(new AsyncCallback(OnSocketConnectionAccepted), null);
			}
		}
		private void OnSocketClientDisconnected(object sender, EventArgs e)
		{
			try
			{
				// A sender that is not a SocketClient makes this line throw; the exception is
				// logged and RemoveSocket is skipped.
				log.LogDebug("Disconnected {0}", (sender as SocketClient).UniqueID.ToString());
				// This is the socket - as in SocketClient
				SocketManager.RemoveSocket(sender as SocketClient);
			}
			catch (System.Exception ex)
			{
				log.LogException(this, ex);
			}
		}

		private void OnPolicyRequest(IAsyncResult ar)
		{
			if (isStopped)
			{
				return;
			}
			try
			{
				// The next accept is queued before this one is completed, so a failure in
				// EndAcceptTcpClient or in sending the policy still leaves the listener accepting.
				policyRequestListener.BeginAcceptTcpClient(new AsyncCallback(OnPolicyRequest), null);
				TcpClient tcpClient = policyRequestListener.EndAcceptTcpClient(ar);
				SendPolicyFile(tcpClient);
			}
			catch (System.Exception ex)
			{
				log.LogException(this, ex);
			}
		}

		private void SendPolicyFile(TcpClient client)
		{

			Stream stream = client.GetStream();
			// Sized to the request string's 22 characters. The bytes read are not compared with
			// it; the read only waits for the client to send before the policy is written, and a
			// timeout throws into the catch below.
			byte[] policyRequestBuffer = new byte[policyRequestString.Length];

			//wait 5 seconds to receive the policy file request
			client.ReceiveTimeout = 5000;
			try
			{
				stream.Read(policyRequestBuffer, 0, policyRequestBuffer.Length);

				stream.Write(policy, 0, policy.Length);
			}
			catch (System.Exception ex)
			{
				log.LogException(this, ex);
			}
			finally
			{
				stream.Close();
				client.Close();
			}
		}

		private byte[] GetPolicy()
		{
			byte[] value = new byte[0];
			const string resourceName = "TorveNor.Utilities.CodeGeneration.Templates.clientaccesspolicy.xml";
			// The policy is an embedded resource of the assembly that defines ClientEventsService;
			// if it is missing, StartPolicyListener throws before any listener is created.
			Stream stream = typeof(TorveNor.ServiceLayer.Services.ClientEvents.ClientEventsService).Assembly.GetManifestResourceStream(resourceName);
			if (stream == null)
			{
				throw new System.Exception(string.Format("resource '{0}' not found", resourceName));
			}
			using (StreamReader reader = new StreamReader(stream))
			{
				string content = reader.ReadToEnd();
				value = ASCIIEncoding.ASCII.GetBytes(content);
			}
			return value;
		}
	}
}
