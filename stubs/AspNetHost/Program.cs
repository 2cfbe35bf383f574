// Stand-in ASP.NET host (Debian's xsp4 fails at start on Mono 6.8): runs the web application of a folder in
// its own ASP.NET domain and serves it on 127.0.0.1. Usage: mono AspNetHost.exe <application folder> <port>
using System;
using System.IO;
using System.Threading;
using System.Web.Hosting;

namespace AspNetHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: AspNetHost.exe <application folder> <port>");
				return 2;
			}
			string physicalDir = Path.GetFullPath(args[0]);
			int port = int.Parse(args[1]);

			// The application's domain loads this assembly from the application's bin/.
			string self = typeof(Program).Assembly.Location;
			string inBin = Path.Combine(physicalDir, "bin", Path.GetFileName(self));
			Directory.CreateDirectory(Path.GetDirectoryName(inBin));
			if (!File.Exists(inBin) || File.ReadAllBytes(inBin).Length != new FileInfo(self).Length || File.GetLastWriteTimeUtc(inBin) < File.GetLastWriteTimeUtc(self))
				File.Copy(self, inBin, true);

			while (true)
			{
				AppHost host = (AppHost)ApplicationHost.CreateApplicationHost(typeof(AppHost), "/", physicalDir);
				host.Start(port);
				Console.WriteLine("Serving {0} on http://127.0.0.1:{1}/", physicalDir, port);
				// ASP.NET unloads the application's domain when its bin/ or Web.config changes: a new one is made.
				try
				{
					while (true)
					{
						Thread.Sleep(1000);
						host.Ping();
					}
				}
				catch (AppDomainUnloadedException)
				{
				}
			}
		}
	}
}
