// Stand-in for the game's servers: the gate (WebSocket RPC) and the platform HTTP api, on 127.0.0.1.
using System;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Usage: dotnet run --project stubs/GameServer -- [--host 127.0.0.1] [--http-port 8000]
    ///        [--gate-port 8001] [--zone 1] [--scenario FILE]
    /// The gate answers every request with an empty response of the type the request names, unless
    /// the scenario file (format in Scenario.cs) gives its reply or an error; the scenario also lists
    /// the notices to push. The HTTP api answers the
    /// server list, geolocation, anti-addiction and order calls; billing always answers unpaid.
    /// Runs until Ctrl+C.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            ServerSettings settings = new ServerSettings();
            string scenarioPath = null;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--host": settings.host = value; i++; break;
                    case "--http-port": settings.httpPort = int.Parse(value); i++; break;
                    case "--gate-port": settings.gatePort = int.Parse(value); i++; break;
                    case "--zone": settings.zoneId = int.Parse(value); i++; break;
                    case "--scenario": scenarioPath = value; i++; break;
                    default:
                        Console.Error.WriteLine("unknown argument " + args[i]);
                        return 2;
                }
            }

            Scenario scenario = scenarioPath != null ? Scenario.Load(scenarioPath) : new Scenario();

            using (CancellationTokenSource cts = new CancellationTokenSource())
            {
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    cts.Cancel();
                };

                PlatformHttp http = new PlatformHttp(settings);
                GateServer gate = new GateServer(settings, scenario);
                http.Start(cts.Token);
                gate.Start(cts.Token);
                Log("http api on http://" + settings.host + ":" + settings.httpPort + "/, gate on ws://" + settings.host + ":" + settings.gatePort + "/"
                    + (scenarioPath != null ? ", scenario " + scenarioPath + " (" + scenario.Count + " notices, " + scenario.replies.Count + " replies)" : ""));

                cts.Token.WaitHandle.WaitOne();
                http.Stop();
                gate.Stop();
            }
            return 0;
        }

        public static void Log(string text)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
        }
    }

    public class ServerSettings
    {
        public string host = "127.0.0.1";
        public int httpPort = 8000;
        public int gatePort = 8001;
        /// <summary>Zone id of the one server in the server list.</summary>
        public int zoneId = 1;
    }
}
