// Stand-in servers' base (the game's servers are not reachable here): an HttpListener on 127.0.0.1,
// on a free port, answering each request with the given handler on a worker thread.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace StandIn.Servers
{
	public sealed class LoopbackServer : IDisposable
	{
		private readonly HttpListener _listener;
		private readonly Action<HttpListenerContext> _handle;

		/// <summary>Base address, ending with a slash, e.g. http://127.0.0.1:41234/</summary>
		public string Url { get; }

		public LoopbackServer(Action<HttpListenerContext> handle)
		{
			_handle = handle;
			for (int attempt = 1; ; attempt++)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				Url = $"http://127.0.0.1:{port}/";
				_listener = new HttpListener();
				_listener.Prefixes.Add(Url);
				// Another process on the machine may take the port between the probe and the start: then take another.
				try { _listener.Start(); break; }
				catch (HttpListenerException) when (attempt < 5) { _listener.Close(); }
			}
			Task.Run(Serve);
		}

		private async Task Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await _listener.GetContextAsync(); }
				catch (Exception) { return; }
				try { _handle(context); }
				catch (Exception) { context.Response.StatusCode = 500; }
				finally { context.Response.Close(); }
			}
		}

		public void Dispose() => _listener.Close();
	}
}
