using System;
using System.Security.Cryptography;
using System.Text;
/// <summary>
/// Keys and encodings: pwd, pwd15 (message keys of UDP, TCP and ZZZZ_ARG_PASS), pwddb (stored
/// database passwords). The installation-key check pwd64 / pwd32check refuses every value: the
/// key algorithm is not part of this project.
/// </summary>
public static class ic_password
{
	private const string CHAR_S = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
	// Key of i_length characters from CHAR_S over the SHA-256 of the parts joined by TAB.
	private static string key(int i_length, params string[] i_sx)
	{
		byte[] b = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(String.Join("\t", i_sx)));
		StringBuilder sb = new StringBuilder();
		for(int i = 0; i < i_length; i++)
			sb.Append(CHAR_S[b[i % b.Length] % CHAR_S.Length]);
		return sb.ToString();
	}
	public static string pwd(string i_1_s, string i_setup_s, string i_2_s)
	{
		return key(32, i_1_s, i_setup_s, i_2_s);
	}
	public static string pwd15(string i_1_s, string i_2_s, string i_data_s)
	{
		return key(15, i_1_s, i_2_s, i_data_s);
	}
	/// <summary>
	/// "IN" encodes a password for the option file (hex, no TAB or line end), "OUT" decodes it; the
	/// key is the upper-cased name, so "_password_real" and "_PASSWORD_REAL" match.
	/// </summary>
	public static string pwddb(string i_value_s, string i_name_s, ic_z z, string i_dir_s)
	{
		byte[] k = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(i_name_s.ToUpper()));
		byte[] b;
		if("IN" == i_dir_s)
		{
			b = Encoding.UTF8.GetBytes(i_value_s);
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < b.Length; i++)
				sb.Append(((byte)(b[i] ^ k[i % k.Length])).ToString("X2"));
			return sb.ToString();
		}
		if(0 != i_value_s.Length % 2)
			return String.Empty;
		b = new byte[i_value_s.Length / 2];
		try
		{
			for(int i = 0; i < b.Length; i++)
				b[i] = (byte)(Convert.ToByte(i_value_s.Substring(i * 2, 2), 16) ^ k[i % k.Length]);
		}
		catch(FormatException)
		{
			return String.Empty;
		}
		return Encoding.UTF8.GetString(b);
	}
	/// <summary>Installation key check: always "NG".</summary>
	public static string pwd64(string i_key_s, ic_z z)
	{
		return "NG";
	}
	public static string pwd32set(string i_key_s, ic_z z)
	{
		return key(32, i_key_s, z.server_name_s, z.system_s);
	}
	/// <summary>Seal check of the option file: always refused.</summary>
	public static int pwd32check(string i_s, ic_z z)
	{
		return(1);
	}
}
