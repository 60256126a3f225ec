// Stand-in for the I5SRVC file service: answers SERVER_GET, SERVER_PUT and SERVER_BAT of ic_socket.client.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
/// <summary>
/// mono I5SRVC.exe root [address] [server name]: listens on address (default 127.0.0.1) port 65432.
/// A request is '0' + pwd15("&lt;SERVICE_KEY&gt;", server name, text + HHmmss) + text, text being
/// "0cmd folder lang_system REAL|TEST SYS job file" (ic_socket.client). SERVER_GET sends
/// root/SYS.I/folder/file, SERVER_PUT receives root/SYS.I/TMP/file, SERVER_BAT runs
/// root/SYS.I/BAT/folder with "lang_system REAL|TEST SYS job file" under sh and waits for it.
/// Packets: '0' + up to 1024 bytes answered by '0'; '0' alone ends a file; '9' + text is an error.
/// </summary>
public class ic_srvc
{
	public static int Main(string[] i_arg_sx)
	{
		if (1 > i_arg_sx.Length)
		{
			Console.Error.WriteLine("I5SRVC.exe root [address] [server name]");
			return 9;
		}
		start(i_arg_sx[0], 1 < i_arg_sx.Length ? i_arg_sx[1] : "127.0.0.1"
			, 2 < i_arg_sx.Length ? i_arg_sx[2] : Environment.MachineName.ToUpper());
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}
	/// <summary>Starts listening; each connection is served on its own thread until Stop().</summary>
	public static TcpListener start(string i_root_s, string i_address_s, string i_name_s)
	{
		TcpListener listener_o = new TcpListener(IPAddress.Parse(i_address_s), 65432);
		listener_o.Start();
		new Thread(() =>
		{
			for (; ; )
			{
				Socket s_o;
				try { s_o = listener_o.AcceptSocket(); }
				catch (Exception) { return; }
				new Thread(() => serve(s_o, Path.GetFullPath(i_root_s), i_name_s)) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
		return listener_o;
	}
	static void serve(Socket s_o, string i_root_s, string i_name_s)
	{
		byte[] b = new byte[1026];
		string err_s = null;
		try
		{
			s_o.ReceiveTimeout = 60000;
			string s = Encoding.UTF8.GetString(b, 0, s_o.Receive(b));
			// s_x: "0"+cmd, folder, lang_system, REAL|TEST, SYS, job, file (the file may hold blanks).
			string[] s_x = (16 < s.Length ? s.Substring(16) : "").Split(new char[] { ' ' }, 7);
			if ('0' != s[0] || 7 != s_x.Length || !key(s.Substring(1, 15), i_name_s, s.Substring(16)))
				err_s = "KEY NG";
			else if ("0SERVER_GET" == s_x[0])
				send(s_o, file(i_root_s, s_x[4] + ".I", s_x[1], s_x[6]));
			else if ("0SERVER_PUT" == s_x[0])
				receive(s_o, file(i_root_s, s_x[4] + ".I", "TMP", s_x[6]));
			else if ("0SERVER_BAT" == s_x[0])
				err_s = bat(s_o, file(i_root_s, s_x[4] + ".I", "BAT", s_x[1])
					, s_x[2] + " " + s_x[3] + " " + s_x[4] + " " + s_x[5] + " " + s_x[6]);
			else
				err_s = "COMMAND NG " + s_x[0];
		}
		catch (Exception e)
		{
			err_s = e.Message;
		}
		Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + (err_s ?? "OK"));
		try
		{
			if (null != err_s)
				s_o.Send(Encoding.UTF8.GetBytes("9" + err_s));
			s_o.Close();
		}
		catch (Exception) { }
	}
	/// <summary>Accepts the key of this second or of the nine before, as the child I5MENU does.</summary>
	static bool key(string i_key_s, string i_name_s, string i_s)
	{
		for (int i = 0; i < 10; i++)
			if (i_key_s == ic_password.pwd15("<SERVICE_KEY>", i_name_s
				, i_s + DateTime.Now.AddSeconds(-i).ToString("HHmmss")))
				return true;
		return false;
	}
	/// <summary>The path under root, or an exception when the names lead outside it.</summary>
	static string file(string i_root_s, params string[] i_sx)
	{
		string s = Path.GetFullPath(Path.Combine(i_root_s, Path.Combine(i_sx)));
		if (!s.StartsWith(i_root_s + "/"))
			throw new Exception("(..) found");
		return s;
	}
	/// <summary>SERVER_GET: the file in blocks, each answered by '0'; anything else stops it.</summary>
	static void send(Socket s_o, string i_file_s)
	{
		byte[] b = new byte[1025];
		int n;
		b[0] = (byte)'0';
		using (FileStream fs = File.OpenRead(i_file_s))
			do
			{
				n = fs.Read(b, 1, 1024);
				s_o.Send(b, n + 1, SocketFlags.None);
			} while (0 < n && 0 < s_o.Receive(b, 1, SocketFlags.None) && '0' == b[0]);
	}
	/// <summary>SERVER_PUT: '0' to accept, then blocks until '0' alone; the file is kept only when complete.</summary>
	static void receive(Socket s_o, string i_file_s)
	{
		byte[] b = new byte[1026];
		byte[] ok = new byte[] { (byte)'0' };
		int n;
		string tmp_s = i_file_s + ".part";
		using (FileStream fs = File.Create(tmp_s))
		{
			s_o.Send(ok);
			while (1 < (n = s_o.Receive(b)) && '0' == b[0])
			{
				fs.Write(b, 1, n - 1);
				s_o.Send(ok);
			}
		}
		try
		{
			if (1 == n && '0' == b[0])
				File.Copy(tmp_s, i_file_s, true);
			else
				ok = null;
		}
		catch (Exception e)
		{
			ok = Encoding.UTF8.GetBytes("9" + e.Message);
		}
		File.Delete(tmp_s);
		// The client reads one answer to the last block and one more for the whole file.
		if (null != ok)
		{
			s_o.Send(ok);
			Thread.Sleep(100);
			s_o.Send(ok);
		}
	}
	/// <summary>SERVER_BAT: runs the script with sh, then answers '0' when it ended with 0.</summary>
	static string bat(Socket s_o, string i_file_s, string i_arg_s)
	{
		if (!File.Exists(i_file_s))
			return "NOT FOUND " + i_file_s;
		Process p = Process.Start(new ProcessStartInfo("sh", "\"" + i_file_s + "\" " + i_arg_s) { UseShellExecute = false });
		p.WaitForExit();
		if (0 != p.ExitCode)
			return "RC=" + p.ExitCode;
		s_o.Send(new byte[] { (byte)'0' });
		return null;
	}
}
