/*
 * Tests ic_socket's client commands against the in-process ic_srvc service. Each test instance
 * gets its own temp root holding SYS.I/TMP, SYS.I/BAT and LOCAL. The server side serves SYS.I, and
 * LOCAL stands for the client's folder. The client helper fixes the language, test, system and job
 * values that SERVER_BAT passes on to scripts. Other tests go through a job script or a raw socket
 * pair instead, to cover path checks and cut-off transfers.
 */
using System;
using System.IO;
using System.Net.Sockets;
using Xunit;

/// <summary>SERVER_PUT / SERVER_GET / SERVER_BAT of ic_socket.client against the I5SRVC stand-in on 127.0.0.1.</summary>
public class ic_socket_test : IDisposable
{
    /// <summary>
    /// A new Guid for each instance keeps parallel or repeated tests from sharing a folder.
    /// </summary>
    string root_s = Path.Combine(Path.GetTempPath(), "i5srvc_" + Guid.NewGuid().ToString("N"));
    ic_z z = new ic_z();
    TcpListener listener_o;

    public ic_socket_test()
    {
        Directory.CreateDirectory(Path.Combine(root_s, "SYS.I", "TMP"));
        Directory.CreateDirectory(Path.Combine(root_s, "SYS.I", "BAT"));
        Directory.CreateDirectory(Path.Combine(root_s, "LOCAL"));
        z.server_name_s = "localhost";
        listener_o = ic_srvc.start(root_s, "127.0.0.1", "localhost");
    }

    public void Dispose()
    {
        listener_o.Stop();
        Directory.Delete(root_s, true);
    }

    int client(string i_cmd_s, string i_folder_s, string i_file_s)
    {
        // The four fixed values show up, in this order, before the job arguments in the script
        // output checked below.
        return z.socket_o.client(i_cmd_s, "JPSYS", "TEST", "SYS", "ZZZZ010101", i_folder_s, i_file_s,
            z.server_name_s, Path.Combine(root_s, "LOCAL"), z);
    }

    [Fact]
    public void a_file_put_to_the_service_comes_back_with_get()
    {
        byte[] b = new byte[2500];
        // A fixed seed makes the 2500 bytes the same on every run.
        new Random(1).NextBytes(b);
        File.WriteAllBytes(Path.Combine(root_s, "LOCAL", "A.BIN"), b);
        Assert.Equal(0, client("SERVER_PUT", "TMP", "A.BIN"));
        Assert.Equal(b, File.ReadAllBytes(Path.Combine(root_s, "SYS.I", "TMP", "A.BIN")));
        // Deleting the local copy first means the file after GET can only have come from the
        // service.
        File.Delete(Path.Combine(root_s, "LOCAL", "A.BIN"));
        Assert.Equal(0, client("SERVER_GET", "TMP", "A.BIN"));
        Assert.Equal(b, File.ReadAllBytes(Path.Combine(root_s, "LOCAL", "A.BIN")));
    }

    [Fact]
    public void server_bat_runs_the_script_with_the_job_arguments()
    {
        File.WriteAllText(Path.Combine(root_s, "SYS.I", "BAT", "B.SH"), "echo \"$@\" > \"$(dirname \"$0\")/OUT.TXT\"\n");
        Assert.Equal(0, client("SERVER_BAT", "B.SH", "X Y"));
        // The script writes all its arguments on one line, so this shows the four fixed values
        // plus "X Y".
        Assert.Equal("JPSYS TEST SYS ZZZZ010101 X Y\n", File.ReadAllText(Path.Combine(root_s, "SYS.I", "BAT", "OUT.TXT")));
    }

    [Fact]
    public void a_request_with_another_server_key_is_refused()
    {
        File.WriteAllText(Path.Combine(root_s, "SYS.I", "TMP", "C.TXT"), "C");
        z.server_name_s = "127.0.0.1";
        // The return is 1 and err_s is "KEY NG", and no local file is created.
        Assert.Equal(1, client("SERVER_GET", "TMP", "C.TXT"));
        Assert.Equal("KEY NG", z.err_s);
        Assert.False(File.Exists(Path.Combine(root_s, "LOCAL", "C.TXT")));
    }

    [Fact]
    public void a_script_puts_a_file_runs_a_batch_and_gets_both_files_back()
    {
        z.system_s = "SYS"; z.lang_system_s = "ENSYS"; z.job_s = "ZZZZ010101";
        z.path_s = Path.Combine(root_s, "LOCAL");
        File.WriteAllText(Path.Combine(z.path_s, "A.CSV"), "a,b");
        File.WriteAllText(Path.Combine(root_s, "SYS.I", "BAT", "B.SH"), "echo \"$@\" > \"$(dirname \"$0\")/../TMP/B.TXT\"\n");
        // ERASE_FILE removes the local A.CSV after the PUT, so the later read only passes if GET
        // brought it back from TMP. The batch writes B.TXT into TMP, so the empty-folder GET is
        // expected to fetch from TMP as well.
        Assert.True(0 == ic_file_test.run(z, 'J', "SERVER_PUT{A.CSV};", "ERASE_FILE{A.CSV};", "SERVER_BAT{B.SH}{x y};",
            "SERVER_GET{TMP}{A.CSV};", "SERVER_GET{}{B.TXT};"), z.err_s + z.err3_s);
        Assert.Equal("a,b", File.ReadAllText(Path.Combine(z.path_s, "A.CSV")));
        // Here the arguments come from z: lang_system_s, then REAL, then the system and the job.
        Assert.Equal("ENSYS REAL SYS ZZZZ010101 x y", File.ReadAllText(Path.Combine(z.path_s, "B.TXT")).Trim());
    }

    [Fact]
    public void a_download_that_the_peer_cuts_off_fails_and_leaves_no_file()
    {
        TcpListener l = new TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        Socket c = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        c.Connect((System.Net.IPEndPoint)l.LocalEndpoint);
        Socket s = l.AcceptSocket();
        // The test drives one end of a connected pair by hand, so socket_o.write sees exactly
        // these bytes.
        s.Send(new byte[] { (byte)'0', (byte)'a', (byte)'b' });   // one block, then the peer closes without the end packet
        s.Shutdown(SocketShutdown.Send);
        string f_s = Path.Combine(root_s, "LOCAL", "D.BIN");
        // write returns 1 when the stream ends early, and the partial file must be gone
        // afterwards.
        Assert.Equal(1, z.socket_o.write(c, f_s, z));
        Assert.False(File.Exists(f_s));
        c.Close(); s.Close(); l.Stop();
    }

    [Fact]
    public void names_with_dot_dot_are_refused_before_anything_runs()
    {
        // Each script uses ".." in a different command's name, and each gets a fresh z so no error
        // is carried from one to the next.
        foreach (string s in new[] { "SERVER_GET{TMP}{../A.CSV};", "SERVER_BAT{../B.SH}{};", "EXE{sh}{../x};" })
        {
            ic_z z = new ic_z();
            Assert.Equal(1, ic_file_test.run(z, 'J', s));
            Assert.Equal("(..) found", z.err_s);
        }
    }
}
