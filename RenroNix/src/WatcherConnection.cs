/*
 * Keeps a single loopback TCP connection to a watcher process. Start listens on the configured
 * watcher port; the accept callback stores the client, stops the listener and starts a background
 * thread that writes a zero byte every two seconds. When a write fails twice, 100 ms apart, the
 * client is dropped and listening resumes for the next watcher. All state lives in the static
 * listener, client and thread fields.
 */
namespace RenroNix
{
	using System;
	using System.Net;
	using System.Net.Sockets;
    using System.Threading;
    using TorveNor;
	using TorveNor.ServiceLayer;

	/// <summary>
	/// Contains methods for working with connection between service and watcher
	/// </summary>
	internal static class WatcherConnection
	{
        /// <summary>
        /// Starts TCP listener and waits for Watcher connection
        /// </summary>
		public static void Start()
		{
			// listener is only ever assigned, never reset, so any Start after the first just
			// warns, even after a reconnect.
			if (listener != null)
			{
				if (log.IsWarnEnabled)
					log.LogWarn("Watcher connection has already been started");
				return;
			}

			log.LogDebug("creating TcpListener. Address : {0}, Port : {1}", IPAddress.Loopback, Settings.GetSettings().WatcherSocketPort);
            try
            {
                listener = new TcpListener(new IPEndPoint(IPAddress.Loopback, Settings.GetSettings().WatcherSocketPort));
            }
            catch (Exception e)
            {
                log.LogError(e, string.Format("error creating TcpListener. Address : {0}, Port : {1}", IPAddress.Loopback, Settings.GetSettings().WatcherSocketPort));
            }

            // If construction failed, listener stays null and no watcher is awaited; a later Start
            // tries again.
            if (listener != null)
            {
                StartListening();
            }
		}

        private static void StartListening()
        {
            try
            {
                listener.Start();
                if (log.IsDebugEnabled)
                    log.LogDebug("start waiting for watcher connection");

                // Also used to resume after a dropped watcher, restarting the stopped listener on
                // the same port.
                listener.BeginAcceptTcpClient(Connected, null);
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled)
                    log.LogError(e, "error starting watcher connection");
            }
        }

        /// <summary>
        /// Closes connection with watcher
        /// </summary>
		public static void Close()
		{
			if (client == null)
			{
				if (log.IsErrorEnabled)
					log.LogError("there is no connection with watcher");
				return;
			}

            if (log.IsDebugEnabled)
                log.LogDebug("closing connection with watcher");

            try
            {
                // client is not cleared here; the checking thread's next writes fail, so within
                // about 2.1 seconds it resumes listening.
                client.Close();
            }
            catch (Exception e)
            {
                log.LogError(e, "error closing connection with watcher");
            }
		}
		#region private

		private static void Connected(IAsyncResult asyncResult)
		{
            log.LogDebug("client connected.");
			try
			{
				client = listener.EndAcceptTcpClient(asyncResult);
			}
			catch (Exception e)
			{
				log.LogError(e);
				// A throw here would end the process; the watcher is awaited again instead.
				StartListening();
				return;
			}

			if (log.IsDebugEnabled)
				log.LogDebug("watcher connected");

			if (log.IsDebugEnabled)
				log.LogDebug("stopping listener");
			try
			{
				// Stopping the listener limits the service to one watcher at a time; it is
				// restarted only when CheckConnection loses this client.
				listener.Stop();
			}
			catch (Exception e)
			{
				log.LogError(e);
				throw;
			}

			if (log.IsDebugEnabled)
				log.LogDebug("starting connection checking thread");
			checkingThread = new Thread(new ThreadStart(CheckConnection));
			checkingThread.IsBackground = true;
			checkingThread.Start();
		}

		private static void CheckConnection()
		{
			// The stream is taken once for the life of this client; nothing is read, so a failed
			// write is the only way the loss of the watcher is noticed.
			NetworkStream stream = client.GetStream();
			while (true)
			{
				Thread.Sleep(2000);
				try
				{
					stream.WriteByte(0);
				}
				catch
				{
					// check connection again after some milliseconds
					Thread.Sleep(100);
					try
					{
						stream.WriteByte(0);
					}
					catch
					{
						client = null;
						StartListening();
						return;
					}
				}
			}
		}


		private static Log log = new Log("Server");
		private static TcpListener listener;

		private static TcpClient client;
		private static Thread checkingThread;
		#endregion
	}
}
