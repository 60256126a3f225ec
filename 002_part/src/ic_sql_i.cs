using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Text.RegularExpressions;
/// <summary>
/// DB2 driver (System.Data.Odbc with DB2's CLI/ODBC driver). The data source is z.instance_s: the
/// DSN, i.e. the database alias cataloged with its server; UID/PWD from the login. Errors "I" + the
/// native error, DB2's SQLCODE (-204 not found, -556 privilege not held).
/// </summary>
public class ic_sql_i : ic_sql_driver
{
	public ic_sql_i(ic_z i_z) : base(i_z) { }
	protected override DbConnection connection(string i_login_id_s, string i_password_s)
	{
		OdbcConnectionStringBuilder b = new OdbcConnectionStringBuilder();
		b.Dsn = z.instance_s;
		b["UID"] = i_login_id_s;
		b["PWD"] = i_password_s;
		OdbcConnection c = new OdbcConnection(b.ConnectionString);
		c.ConnectionTimeout = z.timeout_connect;
		return(c);
	}
	// ODBC markers are positional: each {i} becomes a "?" bound to value i, in the order the markers stand.
	protected override string bind(DbCommand c, string i_sql_s, object[] i_ox)
	{
		return(Regex.Replace(i_sql_s, @"\{(\d+)\}", m =>
		{
			DbParameter o = c.CreateParameter();
			o.Value = i_ox[int.Parse(m.Groups[1].Value)];
			c.Parameters.Add(o);
			return("?");
		}));
	}
	protected override string error(Exception e)
	{
		OdbcException o = e as OdbcException;
		return(null == o || 0 == o.Errors.Count ? String.Empty : "I" + o.Errors[0].NativeError);
	}
}
