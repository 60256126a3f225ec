/*
 * Tests the UDP SEND and RECEIVE paths of ic_socket, both through direct calls and through job
 * scripts. The receiver runs on its own thread, so each test waits for receive_sw_s to become "1"
 * and then stops it with receive_cancel. in_netns decides whether the test body can run on this
 * host. If not, it reruns just that one method in a new network namespace and checks its result
 * there.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>
/// SEND and RECEIVE use the addresses of the host name, which are loopback only inside `unshare -n`
/// with lo up; elsewhere each test runs itself again there.
/// </summary>
public class ic_udp_test
{
    /// <summary>
    /// Returns true when the host name's first address is loopback. Otherwise it starts this test
    /// runner again under unshare -n with lo up, running only the named method. It asserts that the
    /// child's summary shows one test and no failures, then returns false so the outer call skips
    /// its own body.
    /// </summary>
    static bool in_netns(string i_method_s)
    {
        if (IPAddress.IsLoopback(Dns.GetHostEntry(Dns.GetHostName()).AddressList[0]))
            return true;
        ProcessStartInfo info = new ProcessStartInfo("unshare", "-n sh -c \"ip link set lo up && mono '"
            + Environment.GetCommandLineArgs()[0] + "' '" + typeof(ic_udp_test).Assembly.Location
            + "' -noappdomain -method ic_udp_test." + i_method_s + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
        using (Process p = Process.Start(info))
        {
            string out_s = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.True(0 == p.ExitCode && out_s.Contains("Total: 1, Errors: 0, Failed: 0"), out_s);
        }
        return false;
    }

    [Fact]
    public void udp_receiver_reads_the_sender_fields_and_drops_a_forged_datagram()
    {
        if (!in_netns(nameof(udp_receiver_reads_the_sender_fields_and_drops_a_forged_datagram)))
            return;
        // The same first host address that the receiver uses.
        IPAddress address_o = Dns.GetHostEntry(Dns.GetHostName()).AddressList[0];
        ic_z z = new ic_z();
        z.lang_s = "JP"; z.test_s = "TEST"; z.system_s = "SYS"; z.job_s = "ZZZZ010101";
        z.person_s = "P001"; z.setup_s = "SETUP";
        // z.sc_o stays null (no window): the receiver's timer_udp call after the fields are set
        // fails inside its thread, which this test does not look at.
        Assert.Equal(0, z.socket_o.receive("98", z));
        // Sent before the real message. The expected fields below come from the SEND, so this
        // datagram must be dropped.
        byte[] b = Encoding.UTF8.GetBytes("ABCDEFGHIJKLMNO" + "JPTESTSYS     ZZZZ010P001    X              FORGED");
        using (UdpClient u = new UdpClient())
            u.Send(b, b.Length, new IPEndPoint(address_o, 65498));
        Assert.Equal(0, z.socket_o.send("98", "", "HELLO", z));
        // Waits at most about 5 s for the receiver to flag a message.
        for (int i = 0; i < 50 && "1" != z.receive_sw_s; i++)
            Thread.Sleep(100);
        z.socket_o.receive_cancel();
        // The system comes back padded to 8 characters, the job is cut to "ZZZZ010", and the
        // computer name is the upper-cased machine name.
        Assert.Equal("JP|SYS     |ZZZZ010|P001|" + Environment.MachineName.ToUpper() + "|HELLO",
            z.receive_lang_s + "|" + z.receive_system_s + "|" + z.receive_job_s + "|" + z.receive_person_s
            + "|" + z.receive_computer_name_s + "|" + z.receive_s);
    }

    [Fact]
    public void a_job_sends_and_a_waiting_program_receives_who_sent_what()
    {
        if (!in_netns(nameof(a_job_sends_and_a_waiting_program_receives_who_sent_what)))
            return;
        ic_z r = new ic_z(), s = new ic_z();
        // Both sides share setup_s, and the receiver is listening before the sender runs its job.
        r.setup_s = s.setup_s = "SETUP";
        Assert.True(0 == ic_file_test.run(r, 'F', "RECEIVE{97};"), r.err_s);
        s.system_s = "SYS"; s.job_s = "ABCD010203"; s.person_s = "P002";
        Assert.True(0 == ic_file_test.run(s, 'J', "SEND{97}{}{Hello};"), s.err_s);
        for (int i = 0; i < 50 && "1" != r.receive_sw_s; i++)
            Thread.Sleep(100);
        r.socket_o.receive_cancel();
        // The sender's job "ABCD010203" arrives cut to its first seven characters.
        Assert.Equal("SYS     |ABCD010|P002|Hello", r.receive_system_s + "|" + r.receive_job_s + "|" + r.receive_person_s + "|" + r.receive_s);
    }
}
