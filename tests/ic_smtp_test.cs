/*
 * Drives the SMTP{} command against a local aiosmtpd sink and checks the message that lands in its
 * mailbox. The server and port come from ZZZZ_SMTP_ fixed values in z, and a background thread
 * accepts the command's confirmation box.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>SMTP{} through ic_section to a python3-aiosmtpd sink on loopback; needs a display for its confirmation box.</summary>
public class ic_smtp_test
{
    /// <summary>
    /// Probes the port by connecting once; a SocketException means nothing is listening yet.
    /// </summary>
    static bool listening(int i_port)
    {
        try { new TcpClient("127.0.0.1", i_port).Close(); return true; }
        catch (SocketException) { return false; }
    }

    [Fact]
    public void smtp_asks_then_sends_to_the_server_and_port_of_the_fixed_values()
    {
        // Binding to port 0 lets the OS choose a free port. The listener is stopped right away so
        // that the sink can take that port.
        TcpListener free_o = new TcpListener(IPAddress.Loopback, 0);
        free_o.Start();
        int port = ((IPEndPoint)free_o.LocalEndpoint).Port;
        free_o.Stop();
        string box_s = i5_run.temp_dir();
        // The Mailbox handler stores each message as a file under MAIL/new in the temp folder,
        // which the test reads below.
        Process sink_o = Process.Start(new ProcessStartInfo("/usr/bin/python3",
            "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + box_s + "/MAIL") { UseShellExecute = false });
        try
        {
            // Waits at most 50 × 100 ms, about 5 s, for the sink to accept connections.
            for (int i = 0; i < 50 && !listening(port); i++)
                Thread.Sleep(100);
            ic_z z = new ic_z();
            z.fix_a.Add(new ic_data("ZZZZ_SMTP_SERVER", "127.0.0.1", "", z));
            z.fix_a.Add(new ic_data("ZZZZ_SMTP_PORT", port.ToString(), "", z));
            // The user presses OK on the confirmation box.
            new Thread(() =>
            {
                // Polls for up to about 10 s for a form titled "SMTP". DialogResult is set through
                // Invoke on the form's own thread, which closes the modal box as if OK had been
                // pressed.
                for (int i = 0; i < 100; i++, Thread.Sleep(100))
                    try
                    {
                        foreach (Form f in Application.OpenForms)
                            if ("SMTP" == f.Text)
                            {
                                f.Invoke(new Action(() => f.DialogResult = DialogResult.OK));
                                return;
                            }
                    }
                    catch (InvalidOperationException) { }
            }) { IsBackground = true }.Start();
            Assert.True(0 == ic_file_test.run(z, 'F', "SMTP{}{}{To@Example.com}{from@example.com}{Hello}{Body text};"), z.err_s + z.err3_s);
            string mail_s = File.ReadAllText(Directory.GetFiles(box_s + "/MAIL/new")[0]);
            Assert.Contains("X-RcptTo: to@example.com", mail_s);
            Assert.Contains("Subject: Hello", mail_s);
            Assert.Contains("Body text", mail_s);
        }
        finally
        {
            // Runs even when an assertion fails, so no sink process or mailbox folder is left
            // behind.
            sink_o.Kill();
            Directory.Delete(box_s, true);
        }
    }
}
