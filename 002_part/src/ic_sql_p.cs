using System;
using System.Collections;
using System.Data.Common;
using Npgsql;
/// <summary>Driver delegates that ic_sql binds to the driver of z.db_s.</summary>
public delegate int sql(ArrayList a_o, string i_option_s, string i_login_id_s, string i_password_s,
                        string i_sql_s, string i_file_s, string i_add_s, string i_encoding_s);
public delegate void close(int i_commit);
/// <summary>
/// PostgreSQL driver (Npgsql). Host from z.server_name_s ("host" or "host:port"); database from
/// z.instance_s (option-file instance field or _INSTANCE; the framework's two-part schema.table
/// names resolve inside it; empty = Npgsql's default, the login's name); user = login id lower-cased,
/// as unquoted role names fold; password as passed. Per connection standard_conforming_strings off
/// (z.sql_string doubles backslashes for P) and DateStyle ISO; a savepoint per statement. Errors:
/// missing objects P_NOT_EXIST, others "P"+SQLSTATE, a lost connection P08006.
/// </summary>
public class ic_sql_p : ic_sql_driver
{
	public ic_sql_p(ic_z i_z) : base(i_z) { sw_savepoint = true; }
	protected override DbConnection connection(string i_login_id_s, string i_password_s)
	{
		NpgsqlConnectionStringBuilder b = new NpgsqlConnectionStringBuilder();
		int i = z.server_name_s.LastIndexOf(':');
		b.Host = -1 == i ? z.server_name_s : z.server_name_s.Substring(0, i);
		if(-1 != i)
			b.Port = Convert.ToInt32(z.server_name_s.Substring(i + 1));
		if(String.Empty != z.instance_s)
			b.Database = z.instance_s;
		b.Username = i_login_id_s.ToLower();
		b.Password = i_password_s;
		b.Timeout = z.timeout_connect;
		return(new NpgsqlConnection(b.ConnectionString));
	}
	protected override string open_sql() { return("SET standard_conforming_strings=off;SET DateStyle=ISO"); }
	protected override string error(Exception e)
	{
		PostgresException p = e as PostgresException;
		if(null == p)
			return(e is NpgsqlException ? "P08006" : String.Empty);
		return(z.equal(p.SqlState, "42P01", "42704", "42883", "3F000") ? "P_NOT_EXIST" : "P" + p.SqlState);
	}
}
