/*
 * Checks the ic_password helpers without a database: pwd15 gives a 15-character code free of the
 * listed special characters that changes with its input, pwddb OUT undoes IN only under the same
 * key in any case, and a fresh ic_z refuses pwd64 and pwd32check.
 */
using Xunit;

public class ic_password_test
{
    [Fact]
    public void pwd15_is_15_characters_without_special_characters()
    {
        string s = ic_password.pwd15("A", "B", "C");
        Assert.Equal(15, s.Length);
        Assert.Equal(-1, s.IndexOfAny("#\"%!`\\ ".ToCharArray()));
        Assert.NotEqual(s, ic_password.pwd15("A", "B", "D"));
    }

    [Fact]
    public void pwddb_out_undoes_in_and_the_key_ignores_case()
    {
        ic_z z = new ic_z();
        string s = ic_password.pwddb("se\tcret", "_password_real", z, "IN");
        // The IN form holds no tab or line break, though the input has a tab.
        Assert.Equal(-1, s.IndexOfAny("\t\r\n".ToCharArray()));
        Assert.Equal("se\tcret", ic_password.pwddb(s, "_PASSWORD_REAL", z, "OUT"));
        Assert.NotEqual("se\tcret", ic_password.pwddb(s, "_PASSWORD_TEST", z, "OUT"));
    }

    [Fact]
    public void installation_key_is_refused()
    {
        ic_z z = new ic_z();
        Assert.Equal("NG", ic_password.pwd64("anything", z));
        Assert.NotEqual(0, ic_password.pwd32check(ic_password.pwd32set("anything", z), z));
    }
}
