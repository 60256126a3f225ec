extern alias time;
using System;
using System.IO;
using System.Reflection;
using Xunit;

[Collection("process")]
public class I5TIME_test
{
    // I5TIME.Main once per process: its ic_z and fields are static.
    [Fact]
    public void batch_stops_at_the_option_check_and_logs_the_error()
    {
        Directory.CreateDirectory("/home/I/TMP/TSYS.I/REAL");
        Directory.CreateDirectory("/home/I/FILE/SHARE/MESSAGE");
        string log_s = "/home/I/FILE/SHARE/MESSAGE/ERROR_ABCD510100.TXT";
        File.Delete(log_s);
        Type t = typeof(time::ic_z).Assembly.GetType("I5TIME");
        string dir_s = Environment.CurrentDirectory;
        try
        {
            t.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null,
                new object[] { new[] { "en", "30", "600", "real", "tsys", "-", "02", "30", "abcd510100", "all", "-" } });
            Assert.Equal("/home/I/TMP/TSYS.I/REAL", Environment.CurrentDirectory);
        }
        finally { Environment.CurrentDirectory = dir_s; }
        Assert.Equal(9, t.GetField("rc", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        Assert.Contains(" ERROR(ABCD510100)read(/home/I/FILE/TSYS.I/BIN/" + Environment.MachineName.ToUpper() + "_TSYS.I)",
            File.ReadAllText(log_s));
    }
}
