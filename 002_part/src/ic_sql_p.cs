using System;
using System.Collections;
/// <summary>Driver delegates that ic_sql binds to the driver of z.db_s.</summary>
public delegate int sql(ArrayList a_o, string i_option_s, string i_login_id_s, string i_password_s,
                        string i_sql_s, string i_file_s, string i_add_s, string i_encoding_s);
public delegate void close(int i_commit);
/// <summary>PostgreSQL driver.</summary>
public class ic_sql_p
{
	private ic_z z;
	public ic_sql_p(ic_z i_z) { z = i_z; }
	public int sql(ArrayList a_o, string i_option_s, string i_login_id_s, string i_password_s,
	               string i_sql_s, string i_file_s, string i_add_s, string i_encoding_s)
	{
		z.err_s = "SQL NG(RDBMS NOT READY)";
		return(5);
	}
	public void close(int i_commit) { }
}
