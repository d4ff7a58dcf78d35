// Stand-in for the server that runs inside the game (the game and its renderer are not rebuilt): it answers the
// client's HTTP requests on 127.0.0.1 from a small made-up frame and its state (StandInServer, Game).
//   Usage: Server.exe [port] [API]   (defaults 8080 and DX11); runs until GET /Shutdown or Ctrl+C.
// Routes at the root:  /Process.xml  /Log.txt  /Shutdown
// Routes under the API prefix /<PID>/<API> (arguments as "name=value" in the last segment or as a query):
//   Frame (FrameRequests.cs):  /TC?realpause=|Speed=|PausedWithFrameCapture=  /TC/Settings.xml  /StepFrame?FrameCount=..
//     /FC?<option>=True|False|SkipPoint=|Capture|CaptureLog.txt|Resources.txt|Release[=speed]  /FC/Capture?Stream=0&..
//     /FC/<option>  /FC/SkipPoint  /FC/Release  /CommandTree.xml
using System;

namespace StandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: Server.exe [port] [API]");
                return 1;
            }
            StandInServer server = new StandInServer(port, args.Length > 1 ? args[1] : "DX11");
            server.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + server.Port + "/");
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                server.Stop();
            };
            server.WaitUntilStopped();
            return 0;
        }
    }
}
