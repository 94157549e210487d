/*
 * Checks the network controller and the device date check against live local servers. Reachability
 * is judged against the bundle server. Changing the copied network_availability.txt, or stopping
 * the server, flips it to lost, with one lost and one resumed event. A hard reload resets the
 * initial-reachability flag. The date check runs against the bundle server, against an inline
 * python server whose Date headers are an hour late or lack the GMT suffix, and against no server
 * at all.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Ralrania;
using UnityEngine;
using Xunit;

public class NetworkTests
{

    // Serves /late with a Date an hour behind and anything else with a Date lacking GMT; prints its port.
    const string DateServer = @"import http.server as h, time
class R(h.BaseHTTPRequestHandler):
    def do_GET(s): s.send_response(200); s.end_headers()
    def date_time_string(s, t=None):
        late = s.path == '/late'
        d = h.BaseHTTPRequestHandler.date_time_string(s, time.time() - 3600 * late)
        return d if late else d[:-4]
    def log_message(s, *a): pass
v = h.HTTPServer(('127.0.0.1', 0), R)
print(v.server_port, flush=True)
v.serve_forever()";

    [Fact]
    public void NetworkResumesThenIsLostWhenTheBodyChanges()
    {
        Scene.Boot();
        var network = RalraniaNetworkController.instance;
        var file = Path.Combine(BundleServer.Dir, "network_availability.txt");
        // The original contents are restored in finally, because later tests are served the same
        // file from Dir.
        var key = File.ReadAllText(file);
        Assert.True(Scene.Until(() => network.isNetworkReachable));
        // Appending a single newline to the body is enough for the controller to report the
        // network lost.
        File.WriteAllText(file, key + "\n");
        try
        {
            Assert.True(Scene.Until(() => !network.isNetworkReachable));
            Assert.Contains("Connection error", Host.Screen());
        }
        finally
        {
            File.WriteAllText(file, key);
        }
    }

    [Fact]
    public void NetworkLostOnceWhileTheServerIsDownResumedAfterAndResetOnReload()
    {
        Scene.Boot();
        var network = RalraniaNetworkController.instance;
        int lost = 0, resumed = 0;
        Assert.True(Scene.Until(() => network.isNetworkReachable));
        // The handlers are attached only after reachability is first established, so only later
        // changes are counted.
        network.OnNetworkConnectionLost += () => lost++;
        network.OnNetworkConnectionResumed += () => resumed++;
        BundleServer.Stop();
        try
        {
            Assert.True(Scene.Until(() => !network.isNetworkReachable));
            Assert.Contains("Connection error", Host.Screen());
            // A hard reload clears the initial-reachability flag, and a later check sets it again
            // even while the server is down.
            RalraniaGameReloader.HardReload();
            Assert.False(network.hasEstablishedInitialNetworkReachability);
            Assert.True(Scene.Until(() => network.hasEstablishedInitialNetworkReachability));
        }
        finally
        {
            // Restarting in finally brings the server back on the same port and files for the
            // tests that follow.
            BundleServer.Start();
        }
        Assert.True(Scene.Until(() => network.isNetworkReachable));
        // Lost fired once for the whole outage, reload included, and resumed fired once when the
        // server came back.
        Assert.Equal(1, lost);
        Assert.Equal(1, resumed);
    }

    [Fact]
    public void DateCheckAgainstTheBundleServerIsCorrect()
    {
        Scene.Boot();
        var check = Object.FindObjectOfType<IncorrectDateTest>();
        Assert.True(Scene.Until(() => Host.Screen().Contains("The device date is correct.")));
        Assert.False(check.IncorrectDateMessage.activeSelf);
        // The time-difference text has been filled in, so no {0} placeholder remains.
        Assert.DoesNotContain("{0}", check.TimeDifferenceMessageText.text);
    }

    [Fact]
    public void DateCheckSkipsDatesWithoutGmtAndShowsCorrectWhenNoServerAnswers()
    {
        Scene.Clear();
        var info = new ProcessStartInfo("python3") { RedirectStandardOutput = true };
        info.ArgumentList.Add("-c");
        info.ArgumentList.Add(DateServer);
        string url;
        using (var server = Process.Start(info))
        {
            // The script prints its port before serving, so reading that line also waits until it
            // is listening.
            url = "http://127.0.0.1:" + server.StandardOutput.ReadLine() + "/";
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // A device culture with another calendar still reads the server's English date.
                CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
                // The nogmt URL returns a Date without GMT, which the check skips. The late URL
                // then returns a Date an hour behind, which makes the check report an incorrect
                // date.
                var late = Check(url + "nogmt", url + "late");
                Assert.True(Scene.Until(() => late.IncorrectDateMessage.activeSelf));
                Assert.False(late.CorrectDateMessage.activeSelf);
                Assert.DoesNotContain("{0}", late.TimeDifferenceMessageText.text);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                server.Kill();
                server.WaitForExit();
            }
        }
        // The server has been killed, so no URL answers. The check falls back to showing correct
        // and leaves the time-difference text as set.
        var none = Check(url);
        Assert.True(Scene.Until(() => none.CorrectDateMessage.activeSelf));
        Assert.False(none.IncorrectDateMessage.activeSelf);
        Assert.Equal("{0} {1}", none.TimeDifferenceMessageText.text);
    }

    static IncorrectDateTest Check(params string[] urls)
    {
        var check = Host.Create<IncorrectDateTest>("DateCheck");
        check.urls = urls;
        check.CorrectDateMessage.SetActive(false);
        check.IncorrectDateMessage.SetActive(false);
        // A known template shows afterwards whether the check wrote a time difference into the
        // text.
        check.TimeDifferenceMessageText.text = "{0} {1}";
        return check;
    }
}
