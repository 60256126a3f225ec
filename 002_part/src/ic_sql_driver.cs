using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
/// <summary>
/// What the four drivers share (the sql / close delegates of ic_sql). One connection and transaction
/// per login, kept across calls until close(), which commits (z.COMMIT) or rolls back and closes them.
/// Rows go into a_o row-major as strings: NULL "", dates yyyyMMddHHmmssfff, CHAR right-trimmed, numbers
/// in invariant culture; z.sql_limit (set by the caller for one call) caps the rows. FILE writes TSV,
/// FILE2 CSV through ic_write and z.csv_out, no header, dates as yyyy-MM-dd HH:mm:ss.fff so that
/// INSERT_FILE can insert them again; an empty SQL only creates the file. Returns 0 ok, 5 DB /
/// connection / file failure (z.err_s; z.db_error_s = the driver's code for a DB error, with the SQL
/// in z.sql_s and z.err3_s), 9 bad arguments.
/// </summary>
public abstract class ic_sql_driver
{
	protected ic_z z;
	// Set where a failed statement aborts the whole transaction: each statement gets its savepoint.
	protected bool sw_savepoint;
	// Keyed by login id in any case: the databases fold unquoted login names.
	private Dictionary<string, DbTransaction> tran_a = new Dictionary<string, DbTransaction>(StringComparer.OrdinalIgnoreCase);
	public ic_sql_driver(ic_z i_z) { z = i_z; }
	/// <summary>The unopened connection for a login, from the settings in z.</summary>
	protected abstract DbConnection connection(string i_login_id_s, string i_password_s);
	/// <summary>db_error_s for an exception: the DB letter and native code, "" when not the provider's.</summary>
	protected abstract string error(Exception e);
	/// <summary>Session settings run once after each connect.</summary>
	protected virtual string open_sql() { return String.Empty; }
	/// <summary>Marker of parameter i in the SQL text of this provider.</summary>
	protected virtual string parameter(int i) { return "@p" + i; }
	/// <summary>Adds the values to c as named parameters; returns the SQL with each {i} turned into its marker.</summary>
	protected virtual string bind(DbCommand c, string i_sql_s, object[] i_ox)
	{
		string[] name_sx = new string[i_ox.Length];
		for(int i = 0; i < i_ox.Length; i++)
		{
			DbParameter o = c.CreateParameter();
			o.ParameterName = name_sx[i] = parameter(i);
			o.Value = i_ox[i];
			c.Parameters.Add(o);
		}
		return(String.Format(i_sql_s, name_sx));
	}

	public int sql(ArrayList a_o, string i_option_s, string i_login_id_s, string i_password_s,
	               string i_sql_s, string i_file_s, string i_add_s, string i_encoding_s)
	{
		int limit = z.sql_limit;
		z.sql_limit = 0;
		// values of new SQL: {0}, {1} .. in the text become parameters
		object[] p_ox = z.sql_o.parameter_a.ToArray();
		z.sql_o.parameter_a.Clear();
		a_o.Clear();
		z.db_record_cnt = z.db_column_cnt = z.db_affected_cnt = 0;
		z.db_error_s = String.Empty;
		string kind_s = i_option_s.ToUpper();
		if(!z.equal(kind_s, "SQL", "FILE", "FILE2") || ("SQL" != kind_s && String.Empty == i_file_s))
		{
			z.err_s = "SQL(" + i_option_s + ")(" + i_file_s + ") NG";
			return(9);
		}
		ic_write write_o = null;
		if("SQL" != kind_s)
		{
			write_o = new ic_write(z);
			if(0 != write_o.open(i_file_s, i_add_s, i_encoding_s))
				return(5);
			if(String.Empty == i_sql_s)
				return(write_o.close());
		}
		DbTransaction t = null;
		int sw_save = 0;
		int rc = 0;
		try
		{
			t = transaction(i_login_id_s, i_password_s);
			if(sw_savepoint)
			{
				run(t, "SAVEPOINT I5_SQL");
				sw_save = 1;
			}
			using(DbCommand c = t.Connection.CreateCommand())
			{
				c.Transaction = t;
				c.CommandText = i_sql_s;
				c.CommandTimeout = z.timeout_sql;
				if(0 < p_ox.Length)
					c.CommandText = bind(c, i_sql_s, p_ox);
				using(DbDataReader r = c.ExecuteReader())
				{
					do
					{
						if(0 < r.FieldCount && 0 == z.db_column_cnt)
							rc = read(r, a_o, write_o, "FILE2" == kind_s ? "CSV" : "TSV", limit);
					} while(0 == rc && r.NextResult());
					z.db_affected_cnt = Math.Max(0, r.RecordsAffected);
				}
			}
			if(0 != sw_save)
				run(t, "RELEASE SAVEPOINT I5_SQL");
		}
		catch(Exception e)
		{
			z.err_s = e.Message;
			z.db_error_s = error(e);
			z.sql_s = z.err3_s = i_sql_s;
			rc = 5;
			try
			{
				if(0 != sw_save)
					run(t, "ROLLBACK TO SAVEPOINT I5_SQL");
			}
			catch(Exception) { sw_save = 9; }
			// A broken connection is dropped, so the next call connects again.
			if(null != t && (9 == sw_save || null == t.Connection || ConnectionState.Open != t.Connection.State))
			{
				tran_a.Remove(i_login_id_s);
				if(null != t.Connection)
					t.Connection.Close();
			}
		}
		finally
		{
			if(null != write_o && 0 != write_o.close() && 0 == rc)
				rc = 5;
		}
		return(rc);
	}

	public void close(int i_commit)
	{
		foreach(DbTransaction t in tran_a.Values)
		{
			DbConnection c = t.Connection;
			try
			{
				if(z.COMMIT == i_commit)
					t.Commit();
				else
					t.Rollback();
			}
			catch(Exception e)
			{
				z.err_s = e.Message;
				z.db_error_s = error(e);
			}
			if(null != c)
				c.Close();
		}
		tran_a.Clear();
	}

	private DbTransaction transaction(string i_login_id_s, string i_password_s)
	{
		DbTransaction t;
		if(tran_a.TryGetValue(i_login_id_s, out t))
			return(t);
		DbConnection c = connection(i_login_id_s, i_password_s);
		try
		{
			c.Open();
			if(String.Empty != open_sql())
				using(DbCommand o = c.CreateCommand())
				{
					o.CommandText = open_sql();
					o.ExecuteNonQuery();
				}
			t = c.BeginTransaction();
		}
		catch(Exception)
		{
			c.Dispose();
			throw;
		}
		tran_a[i_login_id_s] = t;
		return(t);
	}

	private void run(DbTransaction t, string i_sql_s)
	{
		using(DbCommand c = t.Connection.CreateCommand())
		{
			c.Transaction = t;
			c.CommandText = i_sql_s;
			c.ExecuteNonQuery();
		}
	}

	// Rows of the first result with columns, into a_o or, with write_o, into the file.
	private int read(DbDataReader r, ArrayList a_o, ic_write write_o, string i_kind_s, int i_limit)
	{
		z.db_column_cnt = r.FieldCount;
		string sep_s = String.Empty;
		while((0 >= i_limit || z.db_record_cnt < i_limit) && r.Read())
		{
			string line_s = String.Empty;
			for(int i = 0; i < r.FieldCount; i++)
			{
				string s = value(r, i);
				if(null == write_o)
					a_o.Add(s);
				else
				{
					if(!r.IsDBNull(i) && r.GetValue(i) is DateTime)
						s = z.datetime_edit(s, 2);
					s = z.csv_out(ref sep_s, s, i_kind_s);
					line_s = line_s + (0 == i ? String.Empty : sep_s) + s;
				}
			}
			if(null != write_o && 0 != write_o.write(line_s))
				return(5);
			z.db_record_cnt++;
		}
		return(0);
	}

	private string value(DbDataReader r, int i)
	{
		if(r.IsDBNull(i))
			return(String.Empty);
		object o = r.GetValue(i);
		if(o is DateTime)
			return(((DateTime)o).ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture));
		string t_s = r.GetDataTypeName(i).ToLower();
		if(o is string && (t_s.StartsWith("char") && !t_s.Contains("var") || z.equal(t_s, "nchar", "bpchar", "graphic")))
			return(((string)o).TrimEnd(' '));
		return(Convert.ToString(o, CultureInfo.InvariantCulture));
	}
}
