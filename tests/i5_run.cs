/*
 * Helpers for tests that start the built programs in a separate mono process and that need a fresh
 * temporary folder.
 */
using System.Diagnostics;
using System.IO;

/// <summary>Runs I5MENU.exe or I5TIME.exe (beside the test dll) with mono and waits for it.</summary>
public static class i5_run
{
    public static int run(string i_exe_s, string i_dir_s, int i_seconds, params string[] i_arg_sx)
    {
        string exe_s = Path.Combine(Path.GetDirectoryName(typeof(i5_run).Assembly.Location), i_exe_s);
        ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe_s + "\" " + string.Join(" ", i_arg_sx));
        info.WorkingDirectory = i_dir_s;
        info.UseShellExecute = false;
        using (Process p = Process.Start(info))
        {
            // A process still running after i_seconds is killed, and -1 reports the timeout apart
            // from a real exit code.
            if (!p.WaitForExit(i_seconds * 1000))
            {
                p.Kill();
                return -1;
            }
            return p.ExitCode;
        }
    }

    public static string temp_dir()
    {
        // GetRandomFileName gives each call its own folder.
        string s = Path.Combine(Path.GetTempPath(), "i5test_" + Path.GetRandomFileName());
        Directory.CreateDirectory(s);
        return s;
    }
}
