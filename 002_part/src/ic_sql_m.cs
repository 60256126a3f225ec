using System;
using System.Data.Common;
using System.Data.SqlClient;
/// <summary>
/// SQL Server driver (System.Data.SqlClient). Data Source z.server_name_s ("host" or "host,port"),
/// with "\" + z.instance_s for a named instance; no initial database: the framework names its
/// databases (I_S_REAL_MAST_ZZZZ.DBO.…) and switches with USE on the same connection. Errors "M" +
/// SqlException.Number (2714 exists, 208 not found, 3701 cannot drop).
/// </summary>
public class ic_sql_m : ic_sql_driver
{
	public ic_sql_m(ic_z i_z) : base(i_z) { }
	protected override DbConnection connection(string i_login_id_s, string i_password_s)
	{
		SqlConnectionStringBuilder b = new SqlConnectionStringBuilder();
		b.DataSource = z.server_name_s + (String.Empty == z.instance_s ? String.Empty : "\\" + z.instance_s);
		b.UserID = i_login_id_s;
		b.Password = i_password_s;
		b.ConnectTimeout = z.timeout_connect;
		return(new SqlConnection(b.ConnectionString));
	}
	protected override string error(Exception e)
	{
		SqlException s = e as SqlException;
		return(null == s ? String.Empty : "M" + s.Number);
	}
}
