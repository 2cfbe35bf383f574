// Stand-in ASP.NET host, the worker request: gives ASP.NET one HttpListener request (method, path, query,
// headers with cookies, body) and writes back what ASP.NET answers (status, headers with cookies, body).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;
using Microsoft.Win32.SafeHandles;

namespace AspNetHost
{
	public class ListenerWorkerRequest : SimpleWorkerRequest
	{
		private readonly HttpListenerRequest request;
		private readonly HttpListenerResponse response;
		private readonly string path;
		private EndOfSendNotification endOfSend;
		private object endOfSendData;

		public ListenerWorkerRequest(HttpListenerContext context)
			: base(Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'), context.Request.Url.Query.TrimStart('?'), null)
		{
			request = context.Request;
			response = context.Response;
			path = Uri.UnescapeDataString(request.Url.AbsolutePath);
		}

		public override string GetUriPath() { return path; }
		public override string GetFilePath() { return path; }
		/// <summary>
		/// In this host, path info is always empty, so a path such as /page.aspx/extra stays whole
		/// as the file path. Under IIS, the part after the page is split off as path info.
		/// </summary>
		public override string GetPathInfo() { return ""; }
		public override string GetFilePathTranslated() { return MapPath(path); }
		public override string GetQueryString() { return request.Url.Query.TrimStart('?'); }
		public override string GetRawUrl() { return request.RawUrl; }
		public override string GetHttpVerbName() { return request.HttpMethod; }
		public override string GetHttpVersion() { return "HTTP/" + request.ProtocolVersion; }
		public override string GetProtocol() { return "http"; }
		public override string GetServerName() { return request.Url.Host; }
		public override string GetRemoteAddress() { return request.RemoteEndPoint.Address.ToString(); }
		public override int GetRemotePort() { return request.RemoteEndPoint.Port; }
		// Mono's HttpResponse frames an unbuffered body (TransmitFile: a FilePathResult) in chunks itself unless the
		// gateway is CGI's; HttpListener frames it again, so the body kept ASP.NET's chunk lines (a served image broken).
		public override string GetServerVariable(string name) { return name == "GATEWAY_INTERFACE" ? "CGI/1.1" : base.GetServerVariable(name); }
		public override string GetLocalAddress() { return request.LocalEndPoint.Address.ToString(); }
		public override int GetLocalPort() { return request.LocalEndPoint.Port; }

		public override string GetKnownRequestHeader(int index)
		{
			return request.Headers[GetKnownRequestHeaderName(index)];
		}

		public override string GetUnknownRequestHeader(string name)
		{
			return request.Headers[name];
		}

		public override string[][] GetUnknownRequestHeaders()
		{
			List<string[]> headers = new List<string[]>();
			foreach (string name in request.Headers.AllKeys)
				if (GetKnownRequestHeaderIndex(name) < 0)
					headers.Add(new[] { name, request.Headers[name] });
			return headers.ToArray();
		}

		public override int ReadEntityBody(byte[] buffer, int size)
		{
			return ReadEntityBody(buffer, 0, size);
		}

		public override int ReadEntityBody(byte[] buffer, int offset, int size)
		{
			return request.HasEntityBody ? request.InputStream.Read(buffer, offset, size) : 0;
		}

		public override void SendStatus(int statusCode, string statusDescription)
		{
			response.StatusCode = statusCode;
			response.StatusDescription = statusDescription;
		}

		public override void SendKnownResponseHeader(int index, string value)
		{
			SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
		}

		public override void SendUnknownResponseHeader(string name, string value)
		{
			switch (name.ToLowerInvariant())
			{
				case "content-length": response.ContentLength64 = long.Parse(value); break;
				case "content-type": response.ContentType = value; break;
				// This host never passes a Transfer-Encoding header on to the response.
				// HttpListener chooses the body framing itself, from ContentLength64 or its own
				// chunking.
				case "transfer-encoding": break;
				case "connection": response.KeepAlive = !string.Equals(value, "close", StringComparison.OrdinalIgnoreCase); break;
				default: response.Headers.Add(name, value); break;
			}
		}

		public override void SendResponseFromMemory(byte[] data, int length)
		{
			response.OutputStream.Write(data, 0, length);
		}

		public override void SendResponseFromFile(string filename, long offset, long length)
		{
			using (FileStream file = File.OpenRead(filename))
				SendFromStream(file, offset, length);
		}

		public override void SendResponseFromFile(IntPtr handle, long offset, long length)
		{
			using (FileStream file = new FileStream(new SafeFileHandle(handle, false), FileAccess.Read))
				SendFromStream(file, offset, length);
		}

		private void SendFromStream(FileStream file, long offset, long length)
		{
			if (length < 0)
				length = file.Length - offset;
			file.Seek(offset, SeekOrigin.Begin);
			byte[] buffer = new byte[64 * 1024];
			int read;
			while (length > 0 && (read = file.Read(buffer, 0, (int)Math.Min(buffer.Length, length))) > 0)
			{
				response.OutputStream.Write(buffer, 0, read);
				length -= read;
			}
		}

		public override void FlushResponse(bool finalFlush)
		{
			response.OutputStream.Flush();
		}

		public override void SetEndOfSendNotification(EndOfSendNotification callback, object extraData)
		{
			endOfSend = callback;
			endOfSendData = extraData;
		}

		public override void CloseConnection()
		{
			response.Close();
		}

		public override void EndOfRequest()
		{
			response.Close();
			if (endOfSend != null)
				endOfSend(this, endOfSendData);
		}
	}
}
