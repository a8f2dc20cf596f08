// Stand-in for the promo-code web service: a small HTTP server on 127.0.0.1 holding codes and
// their rewards. GET /pc/<key>/redeem/<code> answers "OK|<reward>" on a known code's first
// redeem, "ALREADY" after that and "INVALID" for an unknown code. It also serves proxy-form
// requests (GET http://host/pc/...), so a client run with http_proxy=http://127.0.0.1:<port>
// reaches it instead of the real host.
//
// Usage: dotnet run --project stubs/PromoServer -- [PORT] [CODE=REWARD ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace PromoServer
{
    public static class Program
    {
        private static readonly Dictionary<string, string> rewards = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> redeemed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly object gate = new object();

        public static int Main(string[] args)
        {
            int port = 8081;
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (int.TryParse(arg, out int number))
                {
                    port = number;
                }
                else if (arg.Contains('='))
                {
                    int eq = arg.IndexOf('=');
                    AddCode(arg.Substring(0, eq), arg.Substring(eq + 1));
                }
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine($"promo server: listening on http://127.0.0.1:{port}/ with {rewards.Count} codes");

            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Task.Run(() => Serve(client));
            }
        }

        private static void AddCode(string code, string reward)
        {
            rewards[code.Trim()] = reward.Trim();
        }

        // Answers one request, then closes the connection.
        private static void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine();
                    if (requestLine == null)
                    {
                        return;
                    }
                    // Read the headers up to the blank line; a GET has no body.
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }

                    string[] parts = requestLine.Split(' ');
                    int status = 200;
                    string body;
                    if (parts.Length < 3 || parts[0] != "GET")
                    {
                        status = 405;
                        body = "only GET";
                    }
                    else
                    {
                        body = Answer(PathOf(parts[1]), ref status);
                    }

                    Console.WriteLine($"promo server: {requestLine} -> {status} {body}");
                    byte[] content = Encoding.UTF8.GetBytes(body);
                    string head = $"HTTP/1.1 {status} {(status == 200 ? "OK" : status == 404 ? "Not Found" : "Method Not Allowed")}\r\n" +
                        "Content-Type: text/plain; charset=utf-8\r\n" +
                        $"Content-Length: {content.Length}\r\n" +
                        "Connection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(content, 0, content.Length);
                    stream.Flush();
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        // The path of an origin-form target ("/pc/...") or of a proxy's absolute URL
        // ("http://dreamlo.com/pc/..."), without the query.
        private static string PathOf(string target)
        {
            if (Uri.TryCreate(target, UriKind.Absolute, out Uri uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
            {
                return uri.AbsolutePath;
            }
            int query = target.IndexOf('?');
            return query >= 0 ? target.Substring(0, query) : target;
        }

        private static string Answer(string path, ref int status)
        {
            // /pc/<key>/redeem/<code>
            string[] segments = path.Trim('/').Split('/');
            if (segments.Length != 4 || segments[0] != "pc" || segments[2] != "redeem")
            {
                status = 404;
                return "not found";
            }

            string code = Uri.UnescapeDataString(segments[3]);
            lock (gate)
            {
                if (!rewards.TryGetValue(code, out string reward))
                {
                    return "INVALID";
                }
                if (!redeemed.Add(code))
                {
                    return "ALREADY";
                }
                return "OK|" + reward;
            }
        }
    }
}
