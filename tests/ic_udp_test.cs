using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>Run inside `unshare -n` with only lo up, where the host name resolves to loopback.</summary>
public class ic_udp_test
{
    [Fact]
    public void udp_receiver_reads_the_sender_fields_and_drops_a_forged_datagram()
    {
        IPAddress address_o = Dns.GetHostEntry(Dns.GetHostName()).AddressList[0];
        Assert.True(IPAddress.IsLoopback(address_o), "host name is not loopback: run inside unshare -n");
        ic_z z = new ic_z();
        z.lang_s = "JP"; z.test_s = "TEST"; z.system_s = "SYS"; z.job_s = "ZZZZ010101";
        z.person_s = "P001"; z.setup_s = "SETUP";
        // z.sc_o stays null (no window): the receiver's timer_udp call after the fields are set
        // fails inside its thread, which this test does not look at.
        Assert.Equal(0, z.socket_o.receive("98", z));
        byte[] b = Encoding.UTF8.GetBytes("ABCDEFGHIJKLMNO" + "JPTESTSYS     ZZZZ010P001    X              FORGED");
        using (UdpClient u = new UdpClient())
            u.Send(b, b.Length, new IPEndPoint(address_o, 65498));
        Assert.Equal(0, z.socket_o.send("98", "", "HELLO", z));
        for (int i = 0; i < 50 && "1" != z.receive_sw_s; i++)
            Thread.Sleep(100);
        z.socket_o.receive_cancel();
        Assert.Equal("JP|SYS     |ZZZZ010|P001|" + Environment.MachineName.ToUpper() + "|HELLO",
            z.receive_lang_s + "|" + z.receive_system_s + "|" + z.receive_job_s + "|" + z.receive_person_s
            + "|" + z.receive_computer_name_s + "|" + z.receive_s);
    }
}
