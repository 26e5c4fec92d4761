// Stand-in for the network time server GameUtil queries (nist.time.gov actualtime.cgi): a local HTTP server answering time="<microseconds since 1970 UTC>" from this machine's clock.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs
{
    public static class TimeServer
    {
        private static readonly object gate = new object();
        private static TcpListener listener;
        private static string url;

        /// <summary>Starts the server on 127.0.0.1 (port 0 = any free port) and returns its URL; later calls return the same URL.</summary>
        public static string Start(int port = 0)
        {
            lock (gate)
            {
                if (url == null)
                {
                    listener = new TcpListener(IPAddress.Loopback, port);
                    listener.Start();
                    int actual = ((IPEndPoint)listener.LocalEndpoint).Port;
                    url = "http://127.0.0.1:" + actual + "/";
                    Task.Run(AcceptLoop);
                }
                return url;
            }
        }

        private static async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client));
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 5000;
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine() ?? "";
                    string line;
                    while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    {
                    }
                    string method = requestLine.Split(' ')[0];
                    string status = "200 OK";
                    string body = "";
                    if (method == "GET" || method == "HEAD")
                    {
                        long micros = (DateTime.UtcNow - DateTime.UnixEpoch).Ticks / 10;
                        body = "<timestamp time=\"" + micros + "\"/>\n";
                    }
                    else
                    {
                        status = "405 Method Not Allowed";
                    }
                    byte[] content = Encoding.ASCII.GetBytes(body);
                    string head = "HTTP/1.1 " + status + "\r\nContent-Type: text/xml\r\nContent-Length: " + content.Length
                        + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    if (method != "HEAD")
                    {
                        stream.Write(content, 0, content.Length);
                    }
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
