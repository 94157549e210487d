using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The bundle server for the tests: Python's static file server over a copy of src/Data on a free loopback port.
/// </summary>
public static class BundleServer
{
    static Process _server;
    public static string Dir;
    public static int Port;

    public static string Url
    {
        get { return "http://127.0.0.1:" + Port + "/"; }
    }

    public static string Start()
    {
        if (_server != null && !_server.HasExited)
        {
            return Url;
        }
        if (Dir == null)
        {
            Dir = Path.Combine(Path.GetTempPath(), "bundles-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            foreach (var file in Directory.GetFiles(Path.Combine(RepoRoot(), "src", "Data")))
            {
                File.Copy(file, Path.Combine(Dir, Path.GetFileName(file)));
            }
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Stop();
        }
        _server = Process.Start(new ProcessStartInfo("python3", "-m http.server " + Port + " --bind 127.0.0.1 --directory " + Dir)
        {
            RedirectStandardError = true,
            RedirectStandardOutput = true,
        });
        _server.BeginErrorReadLine();
        _server.BeginOutputReadLine();
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using (var client = new TcpClient("127.0.0.1", Port))
                {
                    return Url;
                }
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        throw new InvalidOperationException("bundle server did not start");
    }

    public static void Stop()
    {
        if (_server != null && !_server.HasExited)
        {
            _server.Kill();
            _server.WaitForExit();
        }
    }

    static string RepoRoot()
    {
        var dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "src", "Data")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }
}
