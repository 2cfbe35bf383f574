// Stand-in ASP.NET host, the part that lives in the application's domain: listens on 127.0.0.1 and hands each
// request to ASP.NET.
using System;
using System.Net;
using System.Threading;
using System.Web;

namespace AspNetHost
{
	public class AppHost : MarshalByRefObject
	{
		private HttpListener listener;

		public override object InitializeLifetimeService()
		{
			return null;
		}

		public void Start(int port)
		{
			listener = new HttpListener();
			listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
			listener.Start();
			AppDomain.CurrentDomain.DomainUnload += (s, e) => listener.Close();
			new Thread(Listen) { IsBackground = true }.Start();
		}

		public void Ping()
		{
		}

		private void Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(c => HttpRuntime.ProcessRequest(new ListenerWorkerRequest((HttpListenerContext)c)), context);
			}
		}
	}
}
