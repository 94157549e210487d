/*
 * Runs one static file server that every test shares. The first Start copies the src/Data files
 * into a fresh temp folder and picks a free loopback port. Each Start launches python3's
 * http.server on that port and polls until a TCP connect succeeds. Dir, Port and Url never change
 * after that, so Stop followed by Start serves the same files at the same address. StartSlow
 * serves the same Dir through its own listener, which holds the episodelist request until its
 * event is set.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The bundle server for the tests: Python's static file server over a copy of src/Data on a free loopback port.
/// </summary>
public static class BundleServer
{
    /// <summary>
    /// The python process. It is null until the first Start; after Stop it is kept but has exited,
    /// and Start checks that to decide whether to launch again.
    /// </summary>
    static Process _server;
    /// <summary>
    /// Set once and never replaced, so a test can edit a file in this folder and the running server
    /// serves the edited copy.
    /// </summary>
    public static string Dir;
    public static int Port;

    public static string Url
    {
        get { return "http://127.0.0.1:" + Port + "/"; }
    }

    public static string Start()
    {
        // A live process means the server is already up. An exited one, after Stop, falls through
        // and is started again on the same Dir and Port.
        if (_server != null && !_server.HasExited)
        {
            return Url;
        }
        // Copying and choosing a port happen only on the first call, so a restart keeps the same
        // address and any edits made to the copied files.
        if (Dir == null)
        {
            Dir = Path.Combine(Path.GetTempPath(), "bundles-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            foreach (var file in Directory.GetFiles(Path.Combine(RepoRoot(), "src", "Data")))
            {
                File.Copy(file, Path.Combine(Dir, Path.GetFileName(file)));
            }
            // Binding port 0 makes the OS pick a free loopback port. The listener is closed
            // straight away so python can bind that number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Registered only once, inside this first-time block, so the python process is killed
            // when the test host exits.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Stop();
        }
        _server = Process.Start(new ProcessStartInfo("python3", "-m http.server " + Port + " --bind 127.0.0.1 --directory " + Dir)
        {
            RedirectStandardError = true,
            RedirectStandardOutput = true,
        });
        // Both redirected streams are drained asynchronously so the child cannot block on a full
        // pipe.
        _server.BeginErrorReadLine();
        _server.BeginOutputReadLine();
        // Tries up to 100 times with 100 ms between tries, about 10 seconds in all, and returns on
        // the first accepted connection.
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

    /// <summary>
    /// A second server over the same files on its own port that holds the episode list until `release` is set.
    /// </summary>
    public static string StartSlow(ManualResetEventSlim release)
    {
        // Calls Start first so Dir holds the copied files even when this is the first server of
        // the run.
        Start();
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                // Each client gets its own task, so a held episodelist request does not stop other
                // files being served meanwhile.
                var client = listener.AcceptTcpClient();
                Task.Run(() =>
                {
                    using (client)
                    {
                        var stream = client.GetStream();
                        // Only the request line is read. Its second space-separated field is the
                        // path, taken relative to Dir once the leading slash is trimmed; headers
                        // are never parsed.
                        var path = new StreamReader(stream).ReadLine().Split(' ')[1].TrimStart('/');
                        if (path == "episodelist")
                        {
                            // Blocks only this connection until the test sets release.
                            release.Wait();
                        }
                        var body = File.ReadAllBytes(Path.Combine(Dir, path));
                        // An exact Content-Length plus Connection: close tells the client where
                        // the body ends.
                        var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(body, 0, body.Length);
                    }
                });
            }
        });
        // The URL uses this listener's own port, which is not Port, so only requests sent here are
        // held.
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
    }

    public static void Stop()
    {
        // Does nothing when no process was started or it has already exited, so a repeat call has
        // no effect.
        if (_server != null && !_server.HasExited)
        {
            _server.Kill();
            _server.WaitForExit();
        }
    }

    static string RepoRoot()
    {
        var dir = AppContext.BaseDirectory;
        // Walks up from the test binary folder to the first ancestor that contains src/Data.
        while (!Directory.Exists(Path.Combine(dir, "src", "Data")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }
}
