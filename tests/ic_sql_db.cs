using System;
using System.Diagnostics;
using System.IO;
using Xunit;
/// <summary>
/// Test database: once per run, database i5_test_<n> is made anew from 002_part/sql/I5_SYSTEM.sql for
/// system DT (as postgres through su, so the tests run as root), on the PostgreSQL at 127.0.0.1.
/// </summary>
public class ic_sql_db
{
	public const string REAL_PW = "dt_real_pw", TEST_PW = "dt_test_pw";
	// one database per checkout, so that two checkouts can run their tests at once
	public static readonly string DB = "i5_test_" + ((uint)typeof(ic_sql_db).Assembly.Location.GetHashCode() % 100000);
	public ic_sql_db()
	{
		string sql_s = Path.Combine(Path.GetDirectoryName(typeof(ic_sql_db).Assembly.Location), "../../../002_part/sql/I5_SYSTEM.sql");
		Process p = Process.Start(new ProcessStartInfo("bash", "-c \"su postgres -c 'dropdb --if-exists " + DB + " && createdb " + DB
			+ "' && cat " + sql_s + " | su postgres -c 'psql -q -v ON_ERROR_STOP=1 -v sys=DT -v real_pw=" + REAL_PW + " -v test_pw=" + TEST_PW
			+ " -d " + DB + "'\"") { UseShellExecute = false });
		p.WaitForExit();
		Assert.Equal(0, p.ExitCode);
	}
	/// <summary>A z as option() would leave it for system DT on P, REAL, permission ZZZZ.</summary>
	public static ic_z z_new(string i_db_soft_s)
	{
		ic_z z = new ic_z();
		z.system_s = "DT";
		z.server_name_s = "127.0.0.1";
		z.instance_s = DB;
		z.lang_system_s = "JA";
		z.timeout_connect = 5;
		z.password_real_s = ic_password.pwddb(REAL_PW, "_PASSWORD_REAL", z, "IN");
		z.password_test_s = ic_password.pwddb(TEST_PW, "_PASSWORD_TEST", z, "IN");
		z.program_list_o = new ic_program_list(z);
		z.program_o.job_permission_s = "ZZZZ";
		z.set_db_soft(i_db_soft_s);
		return z;
	}
}
[CollectionDefinition("db")]
public class ic_sql_db_collection : ICollectionFixture<ic_sql_db> { }
