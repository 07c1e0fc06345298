using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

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
        }

        private static bool Listening(int port)
        {
            try { using (new TcpClient("localhost", port)) return true; }
            catch (SocketException) { return false; }
        }

        public string CallLog
        {
            get { return File.Exists(LogFile) ? File.ReadAllText(LogFile) : ""; }
        }

        public void Dispose()
        {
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
