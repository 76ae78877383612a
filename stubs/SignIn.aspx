<%-- Stand-in for the site's sign-in, which is not among these files: a member's user name
     (yx_userinfo.yx_user) in, the login cookie with CH_userid out. No password is checked. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data.SqlClient" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        string user = Request["user"];
        if (string.IsNullOrEmpty(user))
        {
            return;
        }
        ChangeHope.YX_sql sql = new ChangeHope.YX_sql();
        sql.Open();
        SqlCommand cmd = new SqlCommand("select yx_userid from yx_userinfo where yx_user=@user", sql.con);
        cmd.Parameters.AddWithValue("@user", user);
        object id = cmd.ExecuteScalar();
        sql.Close();
        if (id == null)
        {
            Message.Text = "没有此会员";
            return;
        }
        HttpCookie cookie = new HttpCookie(CHP.ProductPages.ProductCMS.GetCookieName());
        cookie.Values["CH_userid"] = id.ToString();
        cookie.Path = "/";
        Response.Cookies.Add(cookie);
        Message.Text = "已登录：" + Server.HtmlEncode(user);
    }
</script>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>登录</title></head>
<body>
    <form method="get" action="SignIn.aspx">
        用户名：<input name="user" /> <input type="submit" value="登录" />
    </form>
    <p><asp:Label ID="Message" runat="server" /></p>
</body>
</html>
