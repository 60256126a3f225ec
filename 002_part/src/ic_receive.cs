/*
 * Waits on a UDP port for one datagram from a peer, checks its 15-character prefix tag and its
 * test code, and then copies its fixed-width header fields and message into the shared z object.
 * It runs on a thread that ic_socket.receive starts. A failure sets z.err_s and rc = 1, and the
 * starter reads rc after a one-second wait. After one datagram is accepted, go signals
 * z.sc_o.timer_udp and ends, so a new go call is needed for the next message. close can run from
 * either thread and releases the socket.
 */
using System;
using System.Data;
using System.Text;

public class ic_receive
{
  /// <summary>
  /// Stays 0 unless a failure happens; set to 1 together with z.err_s.
  /// </summary>
  public int    rc;

  ic_z          z;
  int           receive_port;

  /// <summary>
  /// Public so another thread can close it; ic_socket.receive_cancel calls close so that a blocking
  /// Receive stops.
  /// </summary>
  public System.Net.Sockets.Socket s_o;

  public ic_receive( int i_receive_port, ic_z i_z )
  {
    receive_port = i_receive_port;
    z            = i_z;
  }

  public void go()
  {
    String              s = String.Empty;
    // Only 1024 bytes are requested per Receive, so the last two bytes are never filled.
    byte[]              b = new byte[1026];
    int                 length;
    System.Net.IPHostEntry 
                        hostInfo;
    int                 n;
    System.Net.IPEndPoint 
                        epLocal = null;

    try
    {
      hostInfo = System.Net.Dns.GetHostEntry( System.Net.Dns.GetHostName() );
    }
    catch ( System.Threading.ThreadAbortException )
    {
      close();
      return;
    }
    catch ( Exception e1 )
    {
      z.err_s = e1.Message;
      rc      = 1;
      close();
      return;
    }

    // The first address is kept, the one a sender sends to. An exception on an earlier address
    // moves on to the next one, while an exception on the last one ends the thread.
    for ( n = 0; n < hostInfo.AddressList.Length && null == epLocal; n++ )
    {
      try
      {
        epLocal = new System.Net.IPEndPoint( hostInfo.AddressList[ n ], receive_port );
      }
      catch ( System.Threading.ThreadAbortException ) 
      {
        close();
        return;
      }
      catch ( Exception e2 )
      {
        if ( n < hostInfo.AddressList.Length - 1 )
          continue;

        z.err_s = e2.Message;
        rc      = 1;
        close();
        return;
      }
    }

    try
    {
      s_o  = new System.Net.Sockets.Socket( epLocal.Address.AddressFamily, 
                                            System.Net.Sockets.SocketType.Dgram, 
                                            System.Net.Sockets.ProtocolType.Udp );
      s_o.Bind( epLocal );

      while ( true )
      {
        length = s_o.Receive( b, 1024, System.Net.Sockets.SocketFlags.None );

        if ( 0 < length )
          s = System.Text.Encoding.UTF8.GetString( b, 0, length );
        else
          s = String.Empty;

        // A datagram too short to hold the tag is ignored, and the loop waits for the next one.
        if ( s.Length < 15 )
          continue;

        // The tag is recomputed over everything after the first 15 characters, using keys built
        // from z.setup_s. These are the same keys ic_socket.send uses, so only senders with the
        // same setup_s pass.
        if ( s.Substring( 0, 15 ) != ic_password.pwd15
                                     ( "Z0" + z.setup_s + "9A",
                                       z.setup_s + "A90Z",
                                       s.Substring( 15 ) ) )
          continue;

        s = s.Substring( 15 );

        // The header is 44 characters: 0-1 language, 2-5 test code, 6-13 system, 14-20 job, 21-28
        // person, 29-43 computer name. The message starts at 44.
        if ( s.Length < 44 )
          continue;

        // Only datagrams whose test code equals the local z.test_s are accepted.
        if ( z.test_s != s.Substring( 2, 4 ) )
          continue;

        z.receive_lang_s          = s.Substring( 0, 2 );
        z.receive_system_s        = s.Substring( 6, 8 );
        z.receive_job_s           = s.Substring( 14, 7 );
        z.receive_person_s        = s.Substring( 21, 8 ).Trim();
        z.receive_computer_name_s = s.Substring( 29, 15 ).Trim();
        z.receive_s               = s.Substring( 44 );
        z.receive_sw_s            = "1";
        // The UDP beep flag becomes 1 only when beep mode is 2.
        z.sw_beep_udp             = ( 2 == z.sw_beep ? 1 : 0 );
        z.sc_o.timer_udp();
        break;
      }
    }
    catch ( System.Threading.ThreadAbortException )
    {
    }
    catch ( Exception e3 )
    {
      z.err_s = e3.Message;
      rc      = 1;
    }

    close();
  }

  public void close()
  {
    // Beep mode 2 is reset to 0 whenever the listener ends, so it lasts only for one listen.
    if ( z.sw_beep == 2 )
       z.sw_beep = 0;

    if ( null != s_o )
    {
      // Shutdown or close errors are ignored, because the socket may already be closed from the
      // other thread.
      try
      {
        s_o.Shutdown( System.Net.Sockets.SocketShutdown.Both );
        s_o.Close();
      }
      catch ( Exception ) { }

      s_o = null;
    }
  }
}
