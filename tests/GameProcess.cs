using System;
using System.Diagnostics;
using System.IO;

namespace JALMEDEX.Tests
{
    /// <summary>
    /// Runs the example program as its user would: commands on standard input, the log read back.
    /// Each game gets its own PlayerPrefs folder unless one is handed over (a second launch).
    /// </summary>
    public static class GameProcess
    {
        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "jalmedex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Run(string commands, string dataDir = null, params string[] args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet");
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            foreach (string a in args)
            {
                psi.ArgumentList.Add(a);
            }
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            // Without a folder from the caller, each run gets a fresh one, so it starts with no
            // saved prefs.
            psi.Environment["STANDIN_DATA"] = dataDir ?? NewDataDir();
            using (Process p = Process.Start(psi))
            {
                // Commands are written with the platform's line ends. Closing standard input marks
                // the end of the script.
                p.StandardInput.Write(commands.Replace("\n", Environment.NewLine));
                p.StandardInput.Close();
                // Standard error is drained asynchronously while standard output is read. Reading
                // both synchronously can hang once the unread pipe fills and the child blocks on
                // it.
                var err = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output + err.Result;
            }
        }
    }
}
