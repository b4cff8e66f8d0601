// Stand-in for the stats web service that UnrealEstate.Service.ATServices posts to, which cannot be reached from here.
// It listens on the loopback address only, accepts the form posts to /api/ATServices/<call> and keeps what it received.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace StatsServer
{
    public class StatsServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>Each post received: the call's name and its form fields.</summary>
        public List<(string Call, Dictionary<string, string> Fields)> Received { get; } = new List<(string, Dictionary<string, string>)>();

        /// <summary>The address to point ATServices.ServiceAddress at.</summary>
        public string Address { get; }

        public StatsServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port + "/api/ATServices/";
            listener.Prefixes.Add(Address);
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                string body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                var fields = new Dictionary<string, string>();
                foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = pair.Split('=', 2);
                    fields[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
                }
                lock (Received)
                    Received.Add((context.Request.Url.Segments[^1], fields));
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
