using System;
using System.Data.Common;
using System.Data.OracleClient;
/// <summary>
/// Oracle driver (System.Data.OracleClient, which needs Oracle's client library). Data Source
/// z.server_name_s + "/" + z.db_o.oracle_s (host[:port]/service: "xe" for O10EX, else "orcl").
/// OracleClient has no connect timeout setting; pooling is off, since Mono's pool manager throws in its
/// finalizer at process exit once a pool exists. Errors "O" + OracleException.Code (942, 1418, 1408).
/// </summary>
public class ic_sql_o : ic_sql_driver
{
	public ic_sql_o(ic_z i_z) : base(i_z) { }
	protected override DbConnection connection(string i_login_id_s, string i_password_s)
	{
		OracleConnectionStringBuilder b = new OracleConnectionStringBuilder();
		b.DataSource = z.server_name_s + "/" + z.db_o.oracle_s;
		b.UserID = i_login_id_s;
		b.Password = i_password_s;
		b.Pooling = false;
		return(new OracleConnection(b.ConnectionString));
	}
	protected override string parameter(int i) { return ":p" + i; }
	protected override string error(Exception e)
	{
		OracleException o = e as OracleException;
		return(null == o ? String.Empty : "O" + o.Code);
	}
}
