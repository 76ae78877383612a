// Test helper: a browser-like client of the running site, and the stand-in's database file.
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>
/// Each instance is a separate browser with its own cookie jar, so a session made through one
/// instance never leaks into another; the static members reach the site's database file directly.
/// </summary>
public sealed class Site
{
    /// <summary>
    /// Each of these three settings can be overridden by an environment variable and falls back to
    /// the default shown when that variable is unset.
    /// </summary>
    public static readonly string Url = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/";
    public static readonly string DbFile = Environment.GetEnvironmentVariable("SITE_DB") ?? "../App_Data/shop.db";
    public static readonly string Root = Environment.GetEnvironmentVariable("SITE_ROOT") ?? "..";

    private readonly HttpClient _http;

    public Site()
    {
        // Cookies persist across calls so a sign-in carries over to later requests; redirects are
        // not followed, so tests see a redirect response itself rather than the page it points to.
        _http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
        {
            BaseAddress = new Uri(Url),
            Timeout = TimeSpan.FromMinutes(3),
        };
    }

    /// <summary>
    /// The method is GET when no body is given and POST otherwise.
    /// </summary>
    public async Task<HttpResponseMessage> Send(string path, HttpContent body = null, string referer = null)
    {
        var req = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, path) { Content = body };
        if (referer != null) req.Headers.Referrer = new Uri(referer);
        return await _http.SendAsync(req);
    }

    public async Task<string> Get(string path, string referer = null) =>
        await (await Send(path, null, referer)).Content.ReadAsStringAsync();

    public async Task<string> Post(string path, IEnumerable<KeyValuePair<string, string>> fields) =>
        await (await Send(path, new FormUrlEncodedContent(fields))).Content.ReadAsStringAsync();

    /// <summary>A postback as a browser makes it: the page's hidden fields, the given ones in their place.</summary>
    public Task<string> PostBack(string path, string page, params (string, string)[] fields) =>
        Post(path, Form(page, fields));

    /// <summary>
    /// Hidden fields whose name matches a given field are dropped, and the given fields are
    /// appended after the rest. For example, if the page holds hidden fields A and B and the given
    /// fields are (B, "x"), the form sent is A from the page, then B = "x".
    /// </summary>
    private static IEnumerable<KeyValuePair<string, string>> Form(string page, (string, string)[] fields) =>
        HiddenFields(page).Where(h => !fields.Any(f => f.Item1 == h.Key)).Concat(fields.Select(f => KeyValuePair.Create(f.Item1, f.Item2)));

    /// <summary>
    /// The pattern only matches inputs whose markup begins exactly with type="hidden". A missing
    /// name or value attribute yields an empty string, and values are HTML-decoded.
    /// </summary>
    private static IEnumerable<KeyValuePair<string, string>> HiddenFields(string page) =>
        Regex.Matches(page, "<input type=\"hidden\"[^>]*>").Select(m => KeyValuePair.Create(
            Regex.Match(m.Value, "name=\"([^\"]+)\"").Groups[1].Value,
            WebUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value)));

    /// <summary>A multipart postback with one file.</summary>
    public async Task<string> PostFile(string path, string page, string fileField, string fileName, byte[] file, params (string, string)[] fields)
    {
        var body = new MultipartFormDataContent();
        // Every form field becomes a plain text part, and the file part is added last.
        foreach (var f in Form(page, fields))
            body.Add(new StringContent(f.Value), f.Key);
        body.Add(new ByteArrayContent(file), fileField, fileName);
        return await (await Send(path, body)).Content.ReadAsStringAsync();
    }

    /// <summary>A new client, signed in as the member with this user name.</summary>
    public static async Task<Site> SignedIn(string user)
    {
        var site = new Site();
        // The sign-in is checked by looking for a marker text in the returned page.
        string page = await site.Get("stubs/SignIn.aspx?user=" + Uri.EscapeDataString(user));
        Assert.Contains("已登录", page);
        return site;
    }

    /// <summary>A new member with a unique user name; returns (id, user name).</summary>
    public static (int id, string name) NewMember(string realName = "张三", int authentication = 0, double money = 0)
    {
        // The user name is "u" followed by the first eight hex digits of a new GUID.
        string name = "u" + Guid.NewGuid().ToString("N")[..8];
        Exec("insert into yx_userinfo (yx_user, yx_usertname, yx_userqq, YX_Money, YX_credit, YX_bcredit, YX_Authentication) values (@p0, @p1, '12345', @p2, 0, 0, @p3)",
            name, realName, money, authentication);
        return (Convert.ToInt32(Scalar("select yx_userid from yx_userinfo where yx_user=@p0", name)), name);
    }

    /// <summary>The newest row's yx_id in a table.</summary>
    public static int LastId(string table) => Convert.ToInt32(Scalar("select max(yx_id) from " + table));

    public static int Exec(string sql, params object[] args)
    {
        using var cmd = Command(sql, args);
        return cmd.ExecuteNonQuery();
    }

    public static object Scalar(string sql, params object[] args)
    {
        using var cmd = Command(sql, args);
        return cmd.ExecuteScalar();
    }

    private static SqliteCommand Command(string sql, object[] args)
    {
        var conn = new SqliteConnection("Data Source=" + DbFile + ";Pooling=False;Default Timeout=30");
        conn.Open();
        var cmd = conn.CreateCommand();
        cmd.CommandText = sql;
        for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
        cmd.Disposed += (_, _) => conn.Dispose();
        return cmd;
    }

}
