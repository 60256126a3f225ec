using System;
/// <summary>
/// Version of the programs: version1 names the files (BIN/I5_MENU.TXT, I5LANG..) and must equal
/// ETC @ZZZZ_VERSION1; version2 must be at least ETC @ZZZZ_VERSION2.
/// </summary>
public static class ic_version
{
	public static int version1 = 5;
	public static int version2 = 1;
	/// <summary>
	/// True only when the one argument is "--version": the version is printed and the caller ends.
	/// </summary>
	public static bool version(string i_kind_s, string[] i_arg_sx)
	{
		if(1 != i_arg_sx.Length || "--version" != i_arg_sx[0])
			return(false);
		Console.WriteLine("I5" + i_kind_s + " " + version1 + "." + version2);
		return(true);
	}
}
