// Stand-in for the web services the game calls (time, own IP, location): an HTTP proxy on 127.0.0.1 that answers
// every GET itself, from the clock. The location is a plain stand-in: there is no location database here.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace WebServices
{
    public class WebServicesStandIn
    {
        readonly TcpListener listener;

        public int Port { get; private set; }

        public WebServicesStandIn(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            Port = port;
        }

        public void Start()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(Accept);
        }

        async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => Handle(client));
            }
        }

        void Handle(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = client.SendTimeout = 5000;
                    NetworkStream stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    string host = "localhost", line;
                    for (int i = 0; i < 100 && !string.IsNullOrEmpty(line = reader.ReadLine()); i++)
                    {
                        if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
                        {
                            host = line.Substring(5).Trim();
                        }
                    }
                    if (request.Length < 2)
                    {
                        return;
                    }
                    // A proxied request names the whole address; a direct one only the path.
                    Uri uri = Uri.TryCreate(request[1], UriKind.Absolute, out Uri u) && u.Scheme == "http"
                        ? u : new Uri("http://" + host + request[1]);
                    string caller = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                    string status = request[0] == "GET" ? "200 OK" : "405 Method Not Allowed";
                    (string type, string body) = request[0] == "GET" ? Answer(uri, caller) : ("text/plain", "");
                    byte[] data = Encoding.UTF8.GetBytes(body);
                    string head = "HTTP/1.1 " + status + "\r\nDate: " + DateTime.UtcNow.ToString("R")
                        + "\r\nContent-Type: " + type + "; charset=utf-8\r\nContent-Length: " + data.Length
                        + "\r\nConnection: close\r\n\r\n";
                    stream.Write(Encoding.ASCII.GetBytes(head));
                    stream.Write(data);
                }
                catch (Exception)
                {
                    // timed out or closed by the other side: drop the connection
                }
            }
        }

        static (string, string) Answer(Uri uri, string caller)
        {
            if (uri.AbsolutePath == "/cgi-bin/gts/time5a.pr")
            {
                return ("text/plain", "0=" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            }
            // The real service answers with the caller's public address; here it is the address of
            // the local connection, a loopback one since the listener binds only to 127.0.0.1.
            if (uri.Host == "icanhazip.com")
            {
                return ("text/plain", caller + "\n");
            }
            // The real ip-api.com looks up the address it is given; here every field is fixed and
            // only query echoes the address asked for.
            if (uri.Host == "ip-api.com" && uri.AbsolutePath.StartsWith("/xml/"))
            {
                string ip = WebUtility.HtmlEncode(Uri.UnescapeDataString(uri.AbsolutePath.Substring(5)).Trim());
                return ("application/xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><query><status>success</status>"
                    + "<country>Stand-in Country</country><countryCode>ZZ</countryCode><region>SI</region>"
                    + "<regionName>Stand-in Region</regionName><city>Stand-in City</city><zip>00000</zip>"
                    + "<lat>0</lat><lon>0</lon><timezone>UTC</timezone><isp>Stand-in ISP</isp><org>Stand-in</org>"
                    + "<as>AS0 Stand-in</as><query>" + ip + "</query></query>");
            }
            // Any other GET gets an empty HTML page with 200 OK, not the real site's content.
            return ("text/html", "<!DOCTYPE html><html><head><title></title></head><body></body></html>");
        }
    }
}
