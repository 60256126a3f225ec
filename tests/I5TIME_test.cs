/*
 * Runs the real I5TIME.Main by reflection with batch arguments and checks that it stops when the
 * MYSYS option file cannot be read. Main leaves the working directory under /home/I/TMP, sets its
 * static rc to 9, and writes the error to the group's message file.
 */
extern alias time;
using System;
using System.IO;
using System.Reflection;
using Xunit;

[Collection("process")]
public class I5TIME_test
{
    // I5TIME.Main once per process: its ic_z and fields are static. README's batch command, in the folders .ci/install makes.
    [Fact]
    public void batch_stops_at_the_option_check_and_logs_the_error()
    {
        string log_s = "/home/I/FILE/SHARE/MESSAGE/ERROR_ABCD510100.TXT";
        // Deleting the log first makes the check see only this run's text.
        File.Delete(log_s);
        Type t = typeof(time::ic_z).Assembly.GetType("I5TIME");
        string dir_s = Environment.CurrentDirectory;
        try
        {
            t.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null,
                new object[] { new[] { "JA", "30", "600", "REAL", "MYSYS", "-", "02", "30", "ABCD510100", "ALL", "-" } });
            Assert.Equal("/home/I/TMP/MYSYS.I/REAL", Environment.CurrentDirectory);
        }
        finally { Environment.CurrentDirectory = dir_s; }
        Assert.Equal(9, t.GetField("rc", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        Assert.Contains(" ERROR(ABCD510100)read(/home/I/FILE/MYSYS.I/BIN/" + Environment.MachineName.ToUpper() + "_MYSYS.I)",
            File.ReadAllText(log_s));
    }
}
