/*
 * Tests ic_cgi.begin and cgi_end on a fresh time::ic_z. run sets the CGI environment, feeds the
 * same text on stdin with an extra pair, captures stdout and returns it with newlines as \n.
 * common finds a parsed field by its upper-case name. The tests check how the path sets test flag,
 * language and job, how GET and POST fields are decoded, and how errors become a red paragraph.
 */
extern alias time;
using System;
using System.IO;
using Xunit;

// The environment, Console and the working directory belong to the process: these classes run one at a time.
[Collection("process")]
public class ic_cgi_test
{
    // ic_cgi.begin and cgi_end with the HTTP header taken as already sent (sw_cgi=1); returns what they wrote.
    static string run(time::ic_z z, string path_s, string method_s, string input_s, bool ok)
    {
        Environment.SetEnvironmentVariable("REQUEST_METHOD", method_s);
        Environment.SetEnvironmentVariable("QUERY_STRING", input_s);
        // CONTENT_LENGTH is the input's length, so POST reads only input_s and leaves the appended
        // &REST=1 unread; that is why REST is null in the POST test.
        Environment.SetEnvironmentVariable("CONTENT_LENGTH", input_s.Length.ToString());
        TextWriter out_o = Console.Out; TextReader in_o = Console.In;
        StringWriter w = new StringWriter();
        Console.SetOut(w); Console.SetIn(new StringReader(input_s + "&REST=1"));
        z.sw_cgi = 1;
        try { Assert.Equal(ok, new time::ic_cgi(z).begin(path_s, new[] { "mysys" })); z.cgi_end(); }
        finally { Console.SetOut(out_o); Console.SetIn(in_o); }
        return w.ToString().Replace(Environment.NewLine, "\n");
    }
    static string common(time::ic_z z, string name_s)
    {
        foreach (time::ic_data d in z.common_a) if (name_s == d.name_s) return d.data_s;
        return null;
    }

    [Fact]
    public void get_sets_test_language_job_and_names()
    {
        time::ic_z z = new time::ic_z();
        // _JOB in the query overrides the job from the path, and percent and plus decoding turn
        // Caf%C3%A9+42 into Café 42.
        string s = run(z, "/cgi-bin/i5time.cgi/test_en_abcd800001.cgi", "GET", "_JOB=abcd800002&customer=Caf%C3%A9+42", true);
        Assert.Equal("TEST|EN|ABCD800002|MYSYS|Café 42", z.test_s + "|" + z.lang_s + "|" + z.job_s + "|" + z.system_s + "|" + common(z, "CUSTOMER"));
        Assert.Equal("</head><body>\n</body></html>\n", s);
    }

    [Fact]
    public void post_reads_content_length_characters_and_name_lists()
    {
        time::ic_z z = new time::ic_z();
        // A name holding encoded '=' and ',' becomes a list of pairs: x=1,y=2 gives X=1 and Y=2.
        run(z, "/i5time.cgi/real_ja_abcd800001.cgi", "POST", "n1=v1&x%3D1%2Cy%3D2=", true);
        Assert.Equal("REAL|JA|ABCD800001", z.test_s + "|" + z.lang_s + "|" + z.job_s);
        Assert.Equal("v1|1|2|", common(z, "N1") + "|" + common(z, "X") + "|" + common(z, "Y") + "|" + common(z, "REST"));
    }

    /// <summary>
    /// A path word other than real or test, or a pair without '=', makes begin fail; the message is
    /// HTML-escaped.
    /// </summary>
    [Theory]
    [InlineData("/i5time.cgi/prod_en_abcd800001.cgi", "", "PATH_INFO(real/test)")]
    [InlineData("/i5time.cgi/test_en_abcd800001.cgi", "a=1&<b>", "NAME=VALUE[&lt;b&gt;]")]
    public void bad_path_or_pair_answers_through_cgi_abort(string path_s, string query_s, string msg_s)
    {
        string s = run(new time::ic_z(), path_s, "GET", query_s, false);
        Assert.Equal("</head><body>\n<p class=\"red\">" + msg_s + "</p>\n</body></html>\n", s);
    }

    [Fact]
    public void cgi_end_answers_a_run_error_and_writes_nothing_in_batch()
    {
        time::ic_z z = new time::ic_z();
        z.err_s = "JOB NOT FOUND(A&B)";
        TextWriter out_o = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        // The first cgi_end, with sw_cgi still 0, writes nothing; only the second writes the error
        // page.
        try { z.cgi_end(); z.sw_cgi = 1; z.cgi_end(); }
        finally { Console.SetOut(out_o); }
        Assert.Equal("</head><body>\n<p class=\"red\">JOB NOT FOUND(A&amp;B) </p>\n</body></html>\n", w.ToString().Replace(Environment.NewLine, "\n"));
    }
}
