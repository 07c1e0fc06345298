using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Calranex.ClickToCall.ClickToCall;
using Calranex.ClickToCall.Common.Core;
using Xunit;

namespace ClickToCall.Tests
{
    /// <summary>
    /// Starts the call-manager stand-in (stubs/CallManager, built into bin/CallManager) with its
    /// call log in a fresh folder, and stops it by its process when the tests are done.
    /// </summary>
    public class CallManagerFixture : IDisposable
    {
        public readonly string LogFile;
        public readonly string UploadFolder;
        private readonly Process process;

        public CallManagerFixture()
        {
            Assert.NotNull(AppData.Folder);
            string folder = Path.Combine(Path.GetTempPath(), "callmanager-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            LogFile = Path.Combine(folder, "calls.log");
            UploadFolder = Path.Combine(folder, "callmanager-uploads");
            string dll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CallManager", "CallManager.dll");
            var start = new ProcessStartInfo("dotnet", "\"" + dll + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["CALLMANAGER_LOG"] = LogFile;
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => File.AppendAllText(LogFile + ".out", e.Data + "\n");
            process.BeginOutputReadLine();
            for (int i = 0; i < 100 && !(Listening(8080) && Listening(8443)); i++)
                Thread.Sleep(200);
            Assert.False(process.HasExited, "the call-manager stand-in did not start (ports 8080 and 8443 in use?)");
        }

        private static bool Listening(int port)
        {
            try { using (new TcpClient("localhost", port)) return true; }
            catch (SocketException) { return false; }
        }

        private ClickToCallForm tray;

        /// <summary>
        /// The tray program's main form, started on first use the way Main runs it (on a UI thread
        /// of its own), with settings from tests/data that point at this stand-in.
        /// </summary>
        public ClickToCallForm Tray
        {
            get
            {
                if (tray == null)
                {
                    ClickToCallConfig config = ClickToCallConfig.Instance;
                    string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
                    File.Copy(Path.Combine(data, "clicktocall.xml"), config.AppSettingsFile, true);
                    File.Copy(Path.Combine(data, "credentials.xml"), config.CredSettingsFile, true);
                    var loaded = new ManualResetEvent(false);
                    Exception failure = null;
                    var ui = new Thread(() =>
                    {
                        try
                        {
                            var form = new ClickToCallForm();
                            form.Load += delegate { tray = form; loaded.Set(); };     // after the program's own Load handler
                            Application.Run(form);
                        }
                        catch (Exception e)
                        {
                            failure = e;
                            loaded.Set();
                        }
                    });
                    ui.IsBackground = true;
                    ui.SetApartmentState(ApartmentState.STA);
                    ui.Start();
                    Assert.True(loaded.WaitOne(60000));
                    Assert.Null(failure);
                    tray.Invoke(new Action(() => { }));    // returns once the loop runs
                }
                return tray;
            }
        }

        /// <summary>Runs the action and returns the NEW_CALL that reaches the tray program, or null.</summary>
        public IpcCommandInfo CallReachingTray(Action action, int milliseconds = 5000)
        {
            var commander = (IpcCommander)typeof(ClickToCallForm).GetField("ipcCommander", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Tray);
            IpcCommandInfo received = null;
            var got = new ManualResetEvent(false);
            OnNewCallDelegate handler = info => { received = info; got.Set(); };
            commander.onNewCall += handler;
            try
            {
                action();
                got.WaitOne(milliseconds);
            }
            finally
            {
                commander.onNewCall -= handler;
            }
            return received;
        }

        public string CallLog
        {
            get { return File.Exists(LogFile) ? File.ReadAllText(LogFile) : ""; }
        }

        public void Dispose()
        {
            if (tray != null)
            {
                // The program's REST host keeps threads of its own: close it, and end the UI thread.
                ((System.ServiceModel.ServiceHost)typeof(ClickToCallForm).GetField("serviceHost", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tray)).Close();
                tray.Invoke(new Action(Application.ExitThread));
            }
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit(5000);
        }
    }
}

namespace ClickToCall.Tests
{
    /// <summary>Tests that use the stand-in or the fixed IPC port 9004 run one after another.</summary>
    [Xunit.CollectionDefinition("Services")]
    public class ServicesCollection : Xunit.ICollectionFixture<CallManagerFixture>
    {
    }
}
