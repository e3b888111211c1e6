using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game-server stand-in (stubs/GameServer) on a free loopback port for a test.</summary>
public sealed class ServerStandIn : IDisposable
{
    readonly Process process;
    public readonly int Port;

    public ServerStandIn(int port = 0)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, port);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Golf.csproj"))) dir = Path.GetDirectoryName(dir);
        string dll = Path.Combine(dir, "stubs", "GameServer", "bin", "Debug", "net10.0", "GameServer.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + Port) { RedirectStandardOutput = true, UseShellExecute = false });
        process.StandardOutput.ReadLine();
    }

    /// <summary>Runs engine frames until the condition holds or the time is up.</summary>
    public static bool RunFramesUntil(Func<bool> condition, float seconds = 10f)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition() && DateTime.Now < end)
        {
            UnityEngine.PlayerLoop.RunFrame();
            Thread.Sleep(5);
        }
        return condition();
    }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }
}
