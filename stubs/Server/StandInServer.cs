// Stand-in for the server that runs inside the game: a plain HTTP/1.1 server on a TcpListener (the client's
// Downloader reads streamed replies byte by byte, and HttpListener would chunk them) that hands each request to
// the route registered for it and answers from the made-up Game. Routes are registered per area in the partial
// files FrameRequests.cs, FrameDebuggerRequests.cs, ProfilerRequests.cs and TraceRequests.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn
{
    /// <summary>
    /// One request: the path below the API prefix split into its name and the value after the first '=' of
    /// the last segment ("/FD/BreakPoint=3" is name "/FD/BreakPoint", argument "3"), and the query.
    /// </summary>
    public class Request
    {
        public string Method;
        public string Url;
        public string Name;
        public string Argument;
        public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = new byte[0];

        /// <summary>Reads a form field of a POST body (field=value, the value not URL-encoded).</summary>
        public string Form(string field)
        {
            string body = Encoding.ASCII.GetString(Body);
            return body.StartsWith(field + "=") ? body.Substring(field.Length + 1) : null;
        }

        public string QueryValue(string key, string fallback = null)
        {
            string value;
            return Query.TryGetValue(key, out value) && value != null ? value : fallback;
        }
    }

    /// <summary>A reply: a body with its content type, or a list of parts sent as one multipart stream.</summary>
    public class Reply
    {
        public string ContentType = "text/plain";
        public byte[] Body;
        public IEnumerable<byte[]> Parts;

        public static Reply Text(string text)
        {
            return new Reply { Body = Encoding.ASCII.GetBytes(text) };
        }

        public static Reply Xml(string xml)
        {
            return new Reply { ContentType = "text/xml", Body = Encoding.ASCII.GetBytes(xml) };
        }

        public static Reply Binary(byte[] bytes, string contentType)
        {
            return new Reply { ContentType = contentType, Body = bytes };
        }

        public static Reply Error(string text)
        {
            return Text("Error: " + text);
        }

        public static Reply Stream(IEnumerable<string> parts)
        {
            return new Reply { Parts = parts.Select(p => Encoding.ASCII.GetBytes(p)) };
        }
    }

    public partial class StandInServer
    {
        private const string Boundary = "StandInBoundary";

        private readonly Dictionary<string, Func<Request, Reply>> routes = new Dictionary<string, Func<Request, Reply>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Func<Request, Reply>> rootRoutes = new Dictionary<string, Func<Request, Reply>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> log = new List<string>();
        private readonly ManualResetEvent stopped = new ManualResetEvent(false);
        private TcpListener listener;

        public StandInServer(int port, string api = "DX11")
        {
            Port = port;
            Game = new Game(api);
            RegisterFrameRoutes();
            RegisterFrameDebuggerRoutes();
            RegisterProfilerRoutes();
            RegisterTraceRoutes();
        }

        public int Port { get; private set; }

        public Game Game { get; private set; }

        partial void RegisterFrameRoutes();
        partial void RegisterFrameDebuggerRoutes();
        partial void RegisterProfilerRoutes();
        partial void RegisterTraceRoutes();

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Log("Info", "Listening on http://127.0.0.1:" + Port + "/ for " + Game.Name + " (" + Game.Api + ")");
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (listener != null)
            {
                listener.Stop();
            }
            stopped.Set();
        }

        /// <summary>Blocks until Stop is called, by /Shutdown or by the program.</summary>
        public void WaitUntilStopped()
        {
            stopped.WaitOne();
        }

        /// <summary>Adds a line to the server log that /Log.txt returns.</summary>
        public void Log(string level, string text)
        {
            lock (log)
            {
                log.Add(DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + ": " + level + ": " + text);
            }
        }

        private string LogText()
        {
            lock (log)
            {
                return string.Join("\n", log) + "\n";
            }
        }

        /// <summary>A route below the API prefix; a name ending in '*' takes every path that starts with it.</summary>
        private void Route(string name, Func<Request, Reply> handler)
        {
            routes[name] = handler;
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    Request request = ReadRequest(stream);
                    if (request != null)
                    {
                        Write(stream, Handle(request));
                        client.Client.Shutdown(SocketShutdown.Send);
                    }
                }
                catch (Exception e)
                {
                    Log("Warning", "connection dropped: " + e.Message);
                }
            }
        }

        private static Request ReadRequest(NetworkStream stream)
        {
            List<byte> head = new List<byte>();
            while (head.Count < 4 || head[head.Count - 4] != '\r' || head[head.Count - 3] != '\n' || head[head.Count - 2] != '\r' || head[head.Count - 1] != '\n')
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return null;
                }
                head.Add((byte)b);
            }
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            string[] requestLine = lines[0].Split(' ');
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in lines.Skip(1))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }

            Request request = new Request { Method = requestLine[0], Url = requestLine[1] };
            string length;
            if (headers.TryGetValue("Content-Length", out length) && int.Parse(length) > 0)
            {
                string expect;
                if (headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    stream.Write(go, 0, go.Length);
                }
                request.Body = new byte[int.Parse(length)];
                for (int read = 0; read < request.Body.Length; )
                {
                    int n = stream.Read(request.Body, read, request.Body.Length - read);
                    if (n <= 0)
                    {
                        break;
                    }
                    read += n;
                }
            }
            return request;
        }

        /// <summary>
        /// Splits the URL into the route name, the argument after the first '=' of the last path segment and
        /// the query ('&amp;' or a further '?' separates its pairs), strips the /PID/API prefix and runs the route.
        /// </summary>
        private Reply Handle(Request request)
        {
            string path = request.Url;
            int q = path.IndexOf('?');
            if (q >= 0)
            {
                foreach (string pair in path.Substring(q + 1).Split('&', '?'))
                {
                    int eq = pair.IndexOf('=');
                    string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                    if (key.Length > 0)
                    {
                        request.Query[key] = eq < 0 ? null : Uri.UnescapeDataString(pair.Substring(eq + 1));
                    }
                }
                path = path.Substring(0, q);
            }
            path = Uri.UnescapeDataString(path);
            int lastSlash = path.LastIndexOf('/');
            int assign = path.IndexOf('=', lastSlash + 1);
            request.Name = assign < 0 ? path : path.Substring(0, assign);
            request.Argument = assign < 0 ? null : path.Substring(assign + 1);

            Reply reply;
            try
            {
                reply = Dispatch(request);
            }
            catch (Exception e)
            {
                reply = Reply.Error(e.Message);
            }

            string first = reply.Body != null && reply.ContentType == "text/plain" ? Encoding.ASCII.GetString(reply.Body) : string.Empty;
            if (first.StartsWith("Error:"))
            {
                Log("Error", request.Method + " " + request.Url + " -> " + first.Substring(6).Trim());
            }
            else
            {
                Log("Info", request.Method + " " + request.Url);
            }
            return reply;
        }

        private Reply Dispatch(Request request)
        {
            Func<Request, Reply> handler;
            if (rootRoutes.TryGetValue(request.Name, out handler))
            {
                return handler(request);
            }

            string[] segments = request.Name.Split(new[] { '/' }, 3, StringSplitOptions.RemoveEmptyEntries);
            uint pid;
            if (segments.Length < 3 || !uint.TryParse(segments[0], out pid))
            {
                return Reply.Error("unknown request " + request.Url);
            }
            if (pid != Game.Pid || !segments[1].Equals(Game.Api, StringComparison.OrdinalIgnoreCase))
            {
                return Reply.Error("no process " + segments[0] + " with API " + segments[1]);
            }
            request.Name = "/" + segments[2];

            if (routes.TryGetValue(request.Name, out handler))
            {
                return handler(request);
            }
            string prefix = routes.Keys.Where(k => k.EndsWith("*") && request.Name.StartsWith(k.TrimEnd('*'), StringComparison.OrdinalIgnoreCase))
                                       .OrderByDescending(k => k.Length).FirstOrDefault();
            if (prefix != null)
            {
                return routes[prefix](request);
            }
            return Reply.Error("unknown request " + request.Url);
        }

        /// <summary>
        /// Writes the reply with a Content-Length, or as multipart/x-mixed-replace: each part a header block
        /// with its Content-Length and then exactly its body, the next header block following at once.
        /// </summary>
        private static void Write(Stream stream, Reply reply)
        {
            if (reply.Parts == null)
            {
                WriteAscii(stream, "HTTP/1.1 200 OK\r\nContent-Type: " + reply.ContentType + "\r\nContent-Length: " + reply.Body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(reply.Body, 0, reply.Body.Length);
                return;
            }

            WriteAscii(stream, "HTTP/1.1 200 OK\r\nContent-Type: multipart/x-mixed-replace; boundary=" + Boundary + "\r\nConnection: close\r\n\r\n");
            foreach (byte[] part in reply.Parts)
            {
                WriteAscii(stream, "--" + Boundary + "\r\nContent-Type: text/plain\r\nContent-Length: " + part.Length + "\r\n\r\n");
                stream.Write(part, 0, part.Length);
                stream.Flush();
            }
        }

        private static void WriteAscii(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
