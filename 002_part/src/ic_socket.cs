/*
 * Sends short tagged UDP notices and runs a TCP file transfer. send builds the same 44-character
 * header that ic_receive parses, followed by a 128-character message. It tags the result with
 * pwd15 and sends one datagram to each semicolon-separated host on port "654" + number. receive
 * starts an ic_receive listener on that same port. client connects over TCP to z.SERVICE_PORT_NO
 * and sends a tagged command line. Its read and write helpers then move a file in chunks of up to
 * 1024 bytes. Each chunk starts with a '0' status byte and is acknowledged by the peer. Results
 * are 0 for success, 1 for a network or peer error and -1 for a local file error, with the text in
 * z.err_s.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Threading;

public class ic_socket
{
  /// <summary>
  /// At most one listener thread is held, because receive always cancels the previous one first.
  /// </summary>
  Thread        receive_t = null;
  ic_receive    receive_o = null;
  int           receive_port;

  public ic_socket()
  {
  }

  /// <summary>
  /// The listener's socket is closed before the abort so that its blocking Receive stops. This
  /// works when nothing is running and always returns 0.
  /// </summary>
  public int receive_cancel()
  {
    if ( receive_t != null )
    {
      receive_o.close();
       receive_t.Abort();
    }

    receive_port = 0;
    receive_t    = null;

    return 0;
  }

  public int receive( string i_no2_s
                    , ic_z   i_z )
  {
    receive_cancel();

    try
    {
      // The port is made by joining strings: "12" gives "65412", which is 65412. Non-numeric or
      // too-large input throws and is reported as "receive no ?(...)".
      receive_port = Convert.ToInt32( "654" + i_no2_s );
    }
    catch ( Exception )
    {
      i_z.err_s = "receive no ?("+ i_no2_s +")";
      return 1;
    }

    receive_o = new ic_receive( receive_port, i_z );
    receive_t = new Thread(     new ThreadStart( receive_o.go ) );
    receive_t.Start();
    // The one-second wait lets go's setup steps (DNS, address, bind) fail and set rc before this
    // returns. A later failure is not seen here.
    Thread.Sleep( 1000 );

    if ( receive_o.rc != 0 )
    {
      receive_t.Abort();
    }
    return receive_o.rc;
  }

  /// <summary>
  /// i_name_s is split on ';' and each entry is trimmed, and an empty entry means the local host.
  /// Names are handled in order. Once a name fails, 1 is returned and the remaining names are
  /// skipped.
  /// </summary>
  public int send( string i_no2_s
                 , string i_name_s
                 , string i_message_s
                 , ic_z   i_z )
  {
    int     ia                          = 0;
    ic_z    z                           = i_z;
    System.Net.Sockets.Socket s_o       = null;
    String  name_s;
    byte[]  b                           = new byte[1026];
    byte    const_ok                    = (byte)'0';
    String  s                           = String.Empty;
    int     rc;
    int     send_size;
    int     port_no;
    int     rc2                         = 0;
    // For example, "a; b" gives "a" and " b", which become "a" and "b" after trimming.
    String[] name_sx                     = i_name_s.Split(';');

    b[0] = const_ok;

    for ( ; ; ia++ )
    {
    name_s = name_sx[ia].Trim();

    try
    {
      port_no = Convert.ToInt32( "654" + i_no2_s );

      System.Net.IPHostEntry hostInfo = null;

      hostInfo  = System.Net.Dns.GetHostEntry( ( String.Empty == name_s ? System.Net.Dns.GetHostName() : name_s ) );

      // The first address whose UDP socket reports Connected is used. For UDP, Connect only fixes
      // the default destination and sends nothing.
      foreach( System.Net.IPAddress address_o in hostInfo.AddressList )
      {
        System.Net.IPEndPoint epServer 
                    = new System.Net.IPEndPoint( address_o, port_no );

        System.Net.Sockets.Socket server_o
                      = new System.Net.Sockets.Socket(
                                              epServer.AddressFamily,
                                              System.Net.Sockets.SocketType.Dgram,
                                              System.Net.Sockets.ProtocolType.Udp );
        server_o.Connect( epServer );

        if ( server_o.Connected )
        {
          s_o = server_o;
          break;
        }
      }
    }
    catch ( Exception e1 )
    {
      z.err_s = e1.Message;
      rc2     = 1;
    }

    if ( 0 == rc2 )
    {
      if ( !s_o.Connected )
      {
        z.err_s = "send{} Connect()";
        rc2     = 1;
      }
      else
      {
        // Each field is fixed width so the receiver can slice it by offset: a 44-character header
        // plus 128 of message.
        s         = z.fix_form_length( z.lang_s,       2 )
                  + z.fix_form_length( z.test_s,       4 )
                  + z.fix_form_length( z.system_s,     8 )
                  + z.fix_form_length( z.job_s,        7 )
                  + z.fix_form_length( z.person_s,     8 )
                  + z.fix_form_length( System.Environment.MachineName.ToUpper(), 15 )
                  + z.set_form_length( i_message_s,  128 )
                  ;

        // The 15-character tag is computed over the payload and put in front of it, which matches
        // the check in ic_receive.go.
        s         = ic_password.pwd15
                    ( "Z0" + z.setup_s + "9A",
                      z.setup_s + "A90Z",
                      s )
                      + s;

        // The byte count is used instead of the string length, because UTF-8 characters can take
        // more than one byte.
        send_size = Encoding.UTF8.GetByteCount( s );
        Array.Copy(Encoding.UTF8.GetBytes( s ), b, send_size);

        try
        {
          rc = s_o.Send(b, send_size, System.Net.Sockets.SocketFlags.None);
        }
        catch ( Exception e1 )
        {
          z.err_s = e1.Message;
          rc2     = 1;
        }
      }

      s_o.Shutdown( System.Net.Sockets.SocketShutdown.Both );
    }

    // The socket is closed for each name before the next name is tried.
    if ( null != s_o )
       s_o.Close();

    if ( rc2 == 0 )
    {
      // The loop goes on to the next name only when the current one succeeded and more names
      // remain.
      if ( ( ia + 1 ) < name_sx.Length )
         continue;
    }
    return rc2;
    }
  }

  /// <summary>
  /// Sends a file to the peer. Each packet is a '0' byte followed by up to 1024 file bytes, and the
  /// peer's '0' reply is awaited before the next packet. At end of file, Read returns 0, so rc3 is
  /// 1 and a one-byte packet marks the end. The loop stops after that packet is acknowledged. For
  /// example, a 2500-byte file goes as packets of 1025, 1025, 453 and 1 bytes.
  /// </summary>
  public int read( System.Net.Sockets.Socket s_o
            , String      i_file_s
            , ic_z        z )
  {
    System.IO.FileStream reader_o    = null;
    System.IO.BinaryReader 
                         reader2_o   = null;
    byte[]               receive_b   = new byte[1024 + 2];
    byte[]               send_b      = new byte[1024 + 2];
    byte                 const_ok    = (byte)'0';
    int                  rc;
    int                  rc2         = 0;
    int                  rc3         = 1;

    send_b[0] = const_ok;

    try
    {
      reader_o  = System.IO.File.Open(
                  i_file_s,
                  System.IO.FileMode.Open,
                  System.IO.FileAccess.Read,
                  System.IO.FileShare.Read );
      reader2_o = new System.IO.BinaryReader( reader_o );
    }
    catch ( Exception e1 )
    {
      z.err_s= e1.Message;
      rc2    = -1;
    }

    if ( 0 == rc2 )
    {
      for ( ; ; )
      {
        try
        {
          // Data is read starting at index 1 so that the status byte at index 0 is kept.
          rc3 = reader2_o.Read( send_b, 1, 1024 ) + 1;
        }
        catch ( Exception e2 )
        {
          z.err_s= e2.Message;
          rc2    = -1;
          break;
        }

        try
        {
          s_o.Send( send_b, rc3, System.Net.Sockets.SocketFlags.None );
  
          rc     = s_o.Receive( receive_b, 1026, System.Net.Sockets.SocketFlags.None );
        }
        catch ( Exception e3 )
        {
          z.err_s= e3.Message;
          rc2    = 1;
          break;
        }

        // A closed connection or a status byte other than '0' is a rejection. Any bytes after the
        // status are the peer's error text.
        if ( 0 == rc || const_ok != receive_b[0] )
        {
          if ( 1 < rc )
            z.err_s = Encoding.UTF8.GetString( receive_b, 1, rc - 1 );
          else
            z.err_s = String.Empty;

          rc2 = 1;
          break;
        }

        if ( 1 == rc3 )
        {
          break;
        }
      }
    }

    if ( null != reader2_o )
       reader2_o.Close();
    if ( null != reader_o )
       reader_o.Close();

    return rc2;
  }

  /// <summary>
  /// Receives a file sent in the format that read uses. Every data packet is acknowledged with a
  /// single '0' byte, because rc3 stays 1. The one-byte end packet is not acknowledged.
  /// </summary>
  public int write( System.Net.Sockets.Socket s_o
            , String      i_file_s
            , ic_z        z )
  {
    System.IO.FileStream writer_o    = null;
    System.IO.BinaryWriter writer2_o = null;
    byte[]                 receive_b = new byte[1024 + 2];
    byte[]                 send_b    = new byte[1024 + 2];
    byte                   const_ok  = (byte)'0';
    int                    rc;
    int                    rc2       = 0;
    int                    rc3       = 1;
    int                    rc4       = 0;

    send_b[0] = const_ok;

    for ( ; ; )
    {
      try
      {
        rc     = s_o.Receive( receive_b, 1026, System.Net.Sockets.SocketFlags.None );
      }
      catch ( Exception e1 )
      {
        z.err_s = e1.Message;
        rc2     = 1;
        break;

      }

      // 0 bytes: the peer closed the connection before the end packet.
      if ( 0 == rc || const_ok != receive_b[0] )
      {
        if ( 1 < rc )
          z.err_s = Encoding.UTF8.GetString( receive_b, 1, rc - 1 );
        else
          z.err_s = String.Empty;

        rc2     = 1;
        break;
      }

      // The file is created on the first accepted packet, before the end check. So an immediate
      // end packet leaves an empty file, and an error reply that comes before any data leaves no
      // file.
      if ( null == writer_o )
      {
        try
        {
          writer_o  = new System.IO.FileStream( i_file_s,
                                                System.IO.FileMode.Create,
                                                System.IO.FileAccess.Write,
                                                System.IO.FileShare.Read );
          writer2_o = new System.IO.BinaryWriter( writer_o );
        }
        catch ( Exception e2 )
        {
          z.err_s = e2.Message;
          rc2     = -1;
          break;
        }

        rc4 = 1;
      }

      // A packet holding only the status byte ends the transfer.
      if ( 1 >= rc )
      {
        break;
      }

      try
      {
        writer2_o.Write( receive_b, 1, rc - 1 );
      }
      catch ( Exception e3 )
      {
        z.err_s = e3.Message;
        rc2     = -1;
        break;
      }

      try
      {
        s_o.Send( send_b, rc3, System.Net.Sockets.SocketFlags.None );
      }
      catch ( Exception e4 )
      {
        z.err_s = e4.Message;
        rc2     = 1;
        break;
      }
    }

    if ( null != writer2_o )
       writer2_o.Close();
    if ( null != writer_o )
       writer_o.Close();

    // A file left incomplete after a failure is deleted, but only when this call created it (rc4).
    if ( 0 != rc2 
    &&   1 == rc4 )
       System.IO.File.Delete( i_file_s );

    return rc2;
  }

  /// <summary>
  /// Resolves server_name_s and tries each address in order over TCP. A socket that fails to
  /// connect is closed, and an error is recorded only when the last address fails.
  /// </summary>
  public int client( string cmd_s
                   , string lang_system_s
                   , string real_s
                   , string system_s
                   , string job_s
                   , string path_s
                   , string file_s
                   , string server_name_s
                   , string client_path_s
                   , ic_z   z )
  {
    System.Net.Sockets.Socket s_o       = null;
    byte[]  receive_b                   = new byte[1024 + 2];
    byte[]  send_b                      = new byte[1024 + 2];
    byte    const_ok                    = (byte)'0';
    String  client_file_s               = String.Empty;
    String  s                           = String.Empty;
    int     rc                          = 0;
    int     send_size;
    int     rc2                         = 0;

    send_b[0]                           = const_ok;

    try
    {
      System.Net.IPHostEntry hostInfo = null;

      hostInfo = System.Net.Dns.GetHostEntry( server_name_s );

      for ( int k = 0; k < hostInfo.AddressList.Length; k++ )
      {
        System.Net.IPEndPoint epServer 
                    = new System.Net.IPEndPoint(
                                  hostInfo.AddressList[ k ], 
                                  z.SERVICE_PORT_NO );
        System.Net.Sockets.Socket server_o
                    = new System.Net.Sockets.Socket(
                                            epServer.AddressFamily,
                                            System.Net.Sockets.SocketType.Stream,
                                            System.Net.Sockets.ProtocolType.Tcp );

        try 
        { 
          server_o.Connect( epServer ); 
        } 
        catch ( Exception e1 ) 
        {
          server_o.Close();
          if ( k < hostInfo.AddressList.Length - 1 )
            continue;

          z.err_s = e1.Message;
          rc2 = 1;
          break;
        }

        if ( server_o.Connected )
        {
          s_o = server_o;
          break;
        }
      }

      if ( 0 == rc2
      &&   null == s_o )
      {
        z.err_s = "Connect()";
        rc2     = 1;
      }
    }
    catch ( Exception e2 )
    {
      z.err_s = e2.Message;
      rc2     = 1;
    }

    if ( null == s_o )
      return rc2;

    if ( !s_o.Connected )
    {
      z.err_s = "Connect()";
      rc2     = 1;
    }
    else
    {
      // The command line is a '0' status byte followed by cmd_s and the remaining fields separated
      // by single spaces.
      s = "0" + cmd_s
       + " " + path_s
       + " " + lang_system_s
       + " " + real_s
       + " " + system_s
       + " " + job_s
       + " " + file_s;

      // The tag input adds six characters from sql_time at offset 8. These are not sent, so the
      // peer must produce the same six characters itself. A leading '0' status byte comes before
      // the tag.
      s          = "0" +  ic_password.pwd15
                   ( "<SERVICE_KEY>",
                      z.server_name_s,
                      s +
                      z.sql_o.sql_time().Substring(8,6) )
                      + s;

      send_size = Encoding.UTF8.GetByteCount( s );
      Array.Copy(Encoding.UTF8.GetBytes( s ), send_b, send_size);

      try
      {
        rc   = s_o.Send( send_b, send_size, System.Net.Sockets.SocketFlags.None );
      }
      catch ( Exception e1 )
      {
        z.err_s = e1.Message;
        rc2     = 1;
      }

      // Only the commands passed to z.equal wait for the server's acknowledgment of the command
      // line.
      if ( 0 == rc2
      &&   z.equal( cmd_s, "SERVER_PUT",  "SERVER_BAT") )
      {
        try
        {
          rc  = s_o.Receive( receive_b, 1026, System.Net.Sockets.SocketFlags.None );
        }
        catch ( Exception e2 )
        {
          z.err_s = e2.Message;
          rc2     = 1;
        }

        if ( 0 == rc2
        &&   const_ok != receive_b[0] )
        {
          if ( 1 < rc )
            z.err_s = Encoding.UTF8.GetString( receive_b, 1, rc - 1 );
          else
            z.err_s = String.Empty;

          rc2     = 1;
        }
      }

      // SERVER_BAT stops after that acknowledgment. SERVER_PUT uploads the local file with read,
      // and every other command downloads into it with write.
      if ( 0 == rc2
      &&   "SERVER_BAT" != cmd_s )
      {
        client_file_s = client_path_s + z.DIR_S + file_s;

        if ( "SERVER_PUT" != cmd_s )
          rc2 = write( s_o, client_file_s, z );
        else
          rc2 = read( s_o, client_file_s, z );

        // A local file error is reported to the peer as '9' plus the message so that it stops
        // waiting. rc2 stays -1 if that send succeeds.
        if ( -1 == rc2 )
        {
          s          = "9" + z.err_s;
          send_size  = Encoding.UTF8.GetByteCount( s );
          Array.Copy(Encoding.UTF8.GetBytes( s ), send_b, send_size);

          try
          {
            s_o.Send( send_b, send_size, System.Net.Sockets.SocketFlags.None );
          }
          catch ( Exception e1 )
          {
            z.err_s = e1.Message;
            rc2     = 1;
          }
        }
        else if ( "SERVER_PUT" == cmd_s )
        {
          try
          {
            rc = s_o.Receive( receive_b, 1026, System.Net.Sockets.SocketFlags.None );

            if ( 0 == rc || const_ok != receive_b[0] )
            {
              if ( 1 < rc )
                z.err_s = Encoding.UTF8.GetString( receive_b, 1, rc - 1 );
              else
                z.err_s = String.Empty;

              rc2     = 1;
            }
          }
          catch ( Exception e1 )
          {
            z.err_s = e1.Message;
            rc2     = 1;
          }
        }
      }
    }

    // Shutdown comes before Close so that both directions end before the socket is released.
    s_o.Shutdown( System.Net.Sockets.SocketShutdown.Both );

    if ( null != s_o )
       s_o.Close();

    return rc2;
  }
}
