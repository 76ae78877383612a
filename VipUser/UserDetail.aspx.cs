/*
 * Lets a logged-in member list, rename and delete their yx_mark entries, each shown with its
 * product class name. Page_Load sends visitors without the login cookie back to the home page,
 * then on a first request acts on Flag: edit loads one entry into Panel1, and Del deletes one. On
 * every request, postbacks included, it then rebinds dg1 to all of the member's entries.
 * Button1_Click renames the entry whose id Label1 kept from the edit load, and each change touches
 * only rows whose yx_userid is top_vip1's user_id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using System.Data.SqlClient;
using ChangeHope;

public partial class UserDetail : System.Web.UI.Page
{
    YX_sql Exsql = new YX_sql();
    string sql = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.Cookies[CHP.ProductPages.ProductCMS.GetCookieName()] == null)//判断是否登陆
        {
            ChangeHope.ChangeHope_fc.Show_Msg("请先登录", "../default.aspx");
            Response.End();
        }
        // Hidden on every request, the Button1 postback included; only the edit branch turns it
        // back on.
        Panel1.Visible = false;
        string Flag = Request["Flag"];
        if (!IsPostBack)
        {


            if (Flag == "edit")
            {

                Panel1.Visible = true;

                Label1.Text = Request["YX_ID"];
                sql = "select m.yx_id,p.yx_classname,m.yx_classid,m.yx_name from yx_mark as m inner join yx_productclass as p on m.yx_classid=p.yx_id where m.yx_id=" + Convert.ToInt32(Request["YX_ID"]) + " and m.yx_userid=@userid";
                SqlCommand cmd = new SqlCommand(sql, Exsql.con);
                cmd.Parameters.AddWithValue("@userid", top_vip1.user_id);
                Exsql.Open();
                SqlDataReader sqldr = cmd.ExecuteReader();
                if (sqldr.Read())
                {
                    Label2.Text = sqldr["yx_classname"].ToString();

                    TextBox1.Text = sqldr["yx_name"].ToString();
                }
                sqldr.Close();


            }
            else if (Flag == "Del")
            {
                sql = "delete from yx_mark where yx_id='" + Convert.ToInt32(Request["YX_ID"]) + "' and yx_userid=@userid";
                SqlCommand cmd = new SqlCommand(sql, Exsql.con);
                cmd.Parameters.AddWithValue("@userid", top_vip1.user_id);
                Exsql.Open();
                cmd.ExecuteNonQuery();
            }

        }

        // Built after the Flag branches, so an entry just deleted is already absent from the list.
        sql = "select m.yx_id,p.yx_classname,m.yx_classid,m.yx_name from yx_mark as m inner join yx_productclass as p on m.yx_classid=p.yx_id where yx_userid=" + Convert.ToInt32(Request.Cookies[CHP.ProductPages.ProductCMS.GetCookieName()].Values["CH_userid"]) + "";

        bind(sql);
    }

    public void bind(string sql)
    {
        SqlDataAdapter da = new SqlDataAdapter(sql, Exsql.con);
        DataSet ds = new DataSet();
        da.Fill(ds);
        // When the member has no entries, dg1 is not bound on this request.
        if (ds.Tables[0].Rows.Count != 0)
        {
            dg1.DataSource = ds;
            dg1.DataBind();
        }


    }



    protected void Button1_Click(object sender, EventArgs e)
    {
        // Only yx_name changes; doubling quotes turns a name like Tom's into 'Tom''s' in the
        // statement, which stores Tom's.
        sql = "update YX_Mark set yx_name='" + TextBox1.Text.Trim().Replace("'", "''") + "' where yx_id='" + Label1.Text.Trim().Replace("'", "''") + "' and yx_userid=@userid";
        SqlCommand cmd = new SqlCommand(sql, Exsql.con);
        cmd.Parameters.AddWithValue("@userid", top_vip1.user_id);
        Exsql.Open();
        cmd.ExecuteNonQuery();
        ChangeHope.ChangeHope_fc.Show_Msg("操作成功", "Userpall.aspx");
    }
    public string Ret_stat(string name)
    {
        // URL-encodes a name for use in a query string, so a space becomes +.
        name = Server.UrlEncode(name);
        return name;
    }
    public string SetUrl()
    {
        ChangHope_DB Set_Url = new ChangHope_DB();
        string url = Set_Url.System_Title();
        return url;

    }

}
