using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

// A message box blocks the thread that shows it, so the WinForms tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
///     The website stand-in with its shipped catalog, started once in-process on a free loopback port
/// </summary>
static class Site
{
    public static readonly string Base = Start();

    static string Start()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string prefix = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        new ImdbSite(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog.xml"), prefix).Start();
        return prefix;
    }

    /// <summary>
    ///     Runs the call, closing every form that opens meanwhile; tells whether one was shown
    /// </summary>
    public static bool ShowsMessageBox(Action call)
    {
        bool shown = false;
        using (Timer timer = new Timer { Interval = 200 })
        {
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    shown = true;
                    form.Close();
                }
            };
            timer.Start();
            call();
        }
        return shown;
    }
}
